/*
 * Two plan kinds, Attack and Defend, numbered 0 and 1.
 */
namespace Ice
{
    public enum AIPlanType
    {
        Attack,
        Defend
    }
}
