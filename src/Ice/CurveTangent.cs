/*
 * The only tangent kind that can be passed to Curve.ComputeTangents.
 */
namespace Ice
{
    public enum CurveTangent
    {
        Linear
    }
}
