/*
 * Samples a curve into a fixed table at construction and answers lookups from that table without
 * evaluating the curve again.
 */
using Ice;
using UnityEngine;

public class PrecomputedCurve
{
    public float[] PrecomputedValues;

    float curveEndPos;
    int steps;

    public PrecomputedCurve(Curve curve, float curveEndPos, int steps)
    {
        this.curveEndPos = curveEndPos;
        this.steps = steps;

        PrecomputedValues = new float[steps];

        for (int i = 0; i < steps; i++)
        {
            // Sample i is taken at i / steps of curveEndPos, so the last sample sits one step
            // before the end.
            PrecomputedValues[i] = curve.Evaluate((float)i / steps * curveEndPos);
        }
    }

    public float Evaluate(float pos)
    {
        // Picks the sample at or below pos, e.g. end 1, steps 100 and pos 0.257 give index 25.
        // Out-of-range positions clamp to the first or last entry, and steps must be above 0.
        float stepPosition = pos / curveEndPos * steps;
        int i = Mathf.FloorToInt(stepPosition);

        if (i < 0)
            i = 0;
        else if (i >= steps)
            i = steps - 1;
        return PrecomputedValues[i];
    }
}
