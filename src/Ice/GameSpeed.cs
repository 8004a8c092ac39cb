/*
 * Two game speeds, Normal and Fast, numbered 0 and 1.
 */
namespace Ice
{
    public enum GameSpeed
    {
        Normal,
        Fast
    }
}
