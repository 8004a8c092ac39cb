/*
 * Two control modes, Simple and Advanced, numbered 0 and 1.
 */
namespace Ice
{
    public enum ControlMode
    {
        Simple,
        Advanced
    }
}
