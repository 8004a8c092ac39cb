/*
 * Invalid is 0, so a default TouchLocation reads as Invalid.
 */
namespace Ice
{
    public enum TouchLocationState
    {
        Invalid,
        Moved,
        Pressed,
        Released
    }
}
