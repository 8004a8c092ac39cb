/*
 * Holds per-station render state outside Unity components. The constructor stores the station and
 * picks a random spin and a looping 20-key scale pulse, and Update advances elapsed time and
 * rotation by dt. The static constructor builds two zoom-keyed visibility curves once per type,
 * and Draw forwards to DrawStation.
 */
using System;
using UnityEngine;

namespace Ice
{
    public class StationRenderer
    {
        // Health Circle
        static Curve healthCircleVisibilityCurve;
        static Curve healthTextVisibilityCurve;

        Curve scaleFluctuationCurve;
        Station station;
        float rotation;
        float rotationVelocity;
        float elapsed;

        static int circlePrecision = 100;

        public StationRenderer(Station station)
        {
            this.station = station;
            // The spin is a random sign times π/10 to 3π/20, about 0.31 to 0.47 per second.
            rotationVelocity = IceCore.Random.NextSign() * IceCore.Random.NextFloat(Mathf.PI / 10, 3f / 2 * Mathf.PI / 10);

            scaleFluctuationCurve = new Curve { PostLoop = CurveLoopType.Oscillate };
            for (int i = 0; i < 20; i++)
            {
                scaleFluctuationCurve.Keys.Add(new CurveKey(i * 0.5f, IceCore.Random.NextFloat(0.8f, 1.2f)));
            }
        }

        static StationRenderer()
        {
            // HealthtCircle precalculations
            healthCircleVisibilityCurve = new Curve { PreLoop = CurveLoopType.Constant, PostLoop = CurveLoopType.Constant };
            // Ring visibility is 0.7 up to zoom 0.6 and falls to 0 at zoom 1. Constant pre- and
            // post-loops hold the end values outside the keys.
            healthCircleVisibilityCurve.Keys.Add(new CurveKey(0.25f, 0.7f));
            healthCircleVisibilityCurve.Keys.Add(new CurveKey(0.6f, 0.7f));
            healthCircleVisibilityCurve.Keys.Add(new CurveKey(1, 0));

            healthTextVisibilityCurve = new Curve { PreLoop = CurveLoopType.Constant, PostLoop = CurveLoopType.Constant };
            healthTextVisibilityCurve.Keys.Add(new CurveKey(0.25f, 0));
            healthTextVisibilityCurve.Keys.Add(new CurveKey(0.3f, 1));
            healthTextVisibilityCurve.Keys.Add(new CurveKey(1, 1));

        }

        public static void InitializeVertexBuffer() {}

        public void Update(float dt)
        {
            elapsed += dt;
            rotation += rotationVelocity * dt;
        }

        public void Draw()
        {
            DrawStation();
        }

        public void DrawHealthCircle()
        {}

        void DrawStation(){
        }
    }
}
