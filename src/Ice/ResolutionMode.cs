/*
 * Two resolution modes, Tiny and Tablet, numbered 0 and 1.
 */
namespace Ice
{
    public enum ResolutionMode
    {
        Tiny,
        Tablet
    }
}
