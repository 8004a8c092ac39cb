using System;

namespace Ice
{
    /// <summary>
    /// XNA-style curve: cubic Hermite between sorted keys, PreLoop/PostLoop outside them.
    /// </summary>
    public class Curve
    {
        public CurveLoopType PreLoop { get; set; }
        public CurveLoopType PostLoop { get; set; }
        public CurveKeyCollection Keys { get; private set; }

        public Curve()
        {
            Keys = new CurveKeyCollection();
        }

        public float Evaluate(float position)
        {
            if (Keys.Count == 0)
                return 0;
            if (Keys.Count == 1)
                return Keys[0].Value;

            CurveKey first = Keys[0];
            CurveKey last = Keys[Keys.Count - 1];

            if (position < first.Position)
            {
                if (PreLoop == CurveLoopType.Constant)
                    return first.Value;
                position = Oscillate(position, first.Position, last.Position);
            }
            else if (position > last.Position)
            {
                if (PostLoop == CurveLoopType.Constant)
                    return last.Value;
                position = Oscillate(position, first.Position, last.Position);
            }

            int i = 1;
            while (i < Keys.Count - 1 && Keys[i].Position < position)
                i++;

            CurveKey k0 = Keys[i - 1];
            CurveKey k1 = Keys[i];
            float t = (position - k0.Position) / (k1.Position - k0.Position);
            float t2 = t * t;
            float t3 = t2 * t;

            return (2 * t3 - 3 * t2 + 1) * k0.Value
                + (t3 - 2 * t2 + t) * k0.TangentOut
                + (-2 * t3 + 3 * t2) * k1.Value
                + (t3 - t2) * k1.TangentIn;
        }

        /// <summary>
        /// Linear: each tangent is the value step to the neighbouring key (0 where there is none),
        /// which makes the curve piecewise linear.
        /// </summary>
        public void ComputeTangents(CurveTangent tangentType)
        {
            for (int i = 0; i < Keys.Count; i++)
            {
                CurveKey key = Keys[i];
                CurveKey previous = i > 0 ? Keys[i - 1] : key;
                CurveKey next = i < Keys.Count - 1 ? Keys[i + 1] : key;

                key.TangentIn = key.Value - previous.Value;
                key.TangentOut = next.Value - key.Value;
            }
        }

        /// <summary>
        /// Maps a position outside the keys back into them, going back and forth between the
        /// first and the last key.
        /// </summary>
        private static float Oscillate(float position, float start, float end)
        {
            float length = end - start;
            float cycle = (float)Math.Floor((position - start) / length);

            if (cycle % 2 == 0)
                return position - cycle * length;
            return end - position + start + cycle * length;
        }
    }
}
