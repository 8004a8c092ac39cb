/*
 * Two measurement directions, Horizontal and Vertical, numbered 0 and 1.
 */
namespace Ice
{
    public enum SizeMeasurment
    {
        Horizontal,
        Vertical
    }
}
