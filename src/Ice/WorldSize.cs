/*
 * Four world sizes, Tiny through Huge, with the values 0 to 3 in that order.
 */
namespace Ice
{
    public enum WorldSize
    {
        Tiny,
        Small,
        Normal,
        Huge
    }
}
