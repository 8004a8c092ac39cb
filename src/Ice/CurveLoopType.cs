/*
 * Curve.Evaluate returns the end key's value for Constant and otherwise folds the position back
 * and forth.
 */
namespace Ice
{
    public enum CurveLoopType
    {
        Constant,
        Oscillate
    }
}
