/*
 * Two key states, Released and Pressed, numbered 0 and 1.
 */
namespace Ice
{
    public enum KeyState
    {
        Released,
        Pressed
    }
}
