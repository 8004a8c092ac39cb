/*
 * Three BlueTween easing modes, numbered 0 to 2 in order.
 */
namespace BlueTween
{
    public enum EasingMode
    {
        EaseIn,
        EaseOut,
        EaseInOut
    }
}
