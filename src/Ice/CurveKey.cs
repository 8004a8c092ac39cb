namespace Ice
{
    /// <summary>
    /// A point of a Curve. Tangents are per segment (Hermite), both 0 until ComputeTangents sets them.
    /// </summary>
    public class CurveKey
    {
        public float Position { get; private set; }
        public float Value { get; private set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }

        public CurveKey(float position, float value)
        {
            Position = position;
            Value = value;
        }
    }
}
