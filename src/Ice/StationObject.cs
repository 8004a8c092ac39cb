/*
 * Renders one Station as a MonoBehaviour: a spinning, pulsing team-coloured sprite with a shadow,
 * a health number and a ring-shaped health mesh. The static constructor builds the shared ring
 * geometry and two zoom-keyed visibility curves once. Initialize then gives each instance its own
 * random spin, scale curve, mesh and property block, and must run before UpdateUnity. UpdateEntity
 * only advances elapsed time and rotation. UpdateUnity reads the Station each frame, copies its
 * position, team colour and health into the renderers, and ends with UpdateHealthCircle.
 */
using UnityEngine;

namespace Ice
{
    public class StationObject : MonoBehaviour
    {
        public Station Station;
        public SpriteRenderer Sprite;
        public SpriteRenderer SpriteShadow;

        public tk2dTextMesh HealthText;
        /// <summary>
        /// Starts at -1 so the first UpdateUnity always writes the text, because any health clamped
        /// to 0 or more differs from it by at least 1.
        /// </summary>
        float prevHealth = -1;

        public MeshRenderer HealthCircleMeshRenderer;
        public MeshFilter HealthMeshFilter;
        static PrecomputedCurve healthCircleVisibilityCurvePrecomp;
        static PrecomputedCurve healthTextVisibilityCurvePrecomp;

        Curve scaleFluctuationCurve;
        float rotation;
        float rotationVelocity;
        float elapsed;

        static int circlePrecision = 30;
        static Vector3[] HealthCircleVertices;
        static Vector2[] HealthCircleUVs;
        static int[] HealthCircleTriangleArray;

        Mesh healthCircleMesh;
        MaterialPropertyBlock materialPropertyBlock;
        static int colorPropertyId;
        static int cutoffPropertyId;

        static StationObject() {
            // HealthCircle pre computations.
            var healthCircleVisibilityCurve = new Curve { PreLoop = CurveLoopType.Constant, PostLoop = CurveLoopType.Constant };
            // Ring opacity by camera zoom: 0.5 up to zoom 0.6, and held at 0.5 below 0.25. It
            // falls to 0.1 at zoom 1 and stays there beyond.
            healthCircleVisibilityCurve.Keys.Add(new CurveKey(0.25f, 0.5f));
            healthCircleVisibilityCurve.Keys.Add(new CurveKey(0.6f, 0.5f));
            healthCircleVisibilityCurve.Keys.Add(new CurveKey(1f, 0.1f));
            healthCircleVisibilityCurvePrecomp = new PrecomputedCurve(healthCircleVisibilityCurve, 5, 1000);

            var healthTextVisibilityCurve = new Curve { PreLoop = CurveLoopType.Constant, PostLoop = CurveLoopType.Constant };
            // Health text is hidden at zoom 0.25 and below and fully visible from zoom 0.3 up.
            healthTextVisibilityCurve.Keys.Add(new CurveKey(0.25f, 0));
            healthTextVisibilityCurve.Keys.Add(new CurveKey(0.3f, 1));
            healthTextVisibilityCurve.Keys.Add(new CurveKey(1f, 1));
            healthTextVisibilityCurvePrecomp = new PrecomputedCurve(healthTextVisibilityCurve, 5, 1000);

            // 30 segments need 31 outer/inner vertex pairs, 62 vertices in all. The last pair
            // lands on the first position but with u = 1, so the UVs run from 0 to 1 around the
            // ring.
            HealthCircleVertices = new Vector3[circlePrecision * 2 + 2];
            HealthCircleUVs = new Vector2[HealthCircleVertices.Length];

            // Two triangles per segment: 30 x 2 x 3 = 180 indices.
            HealthCircleTriangleArray = new int[circlePrecision * 2 * 3];


            for (int i = 0; i <= circlePrecision * 2; i += 2) {
                var normalizedIndex = (float)i / (circlePrecision * 2);
                // i = 0 gives -180 degrees and direction (0, 1), the top. i = 15 gives (-1, 0), i
                // = 30 gives (0, -1) and i = 60 returns to the top, so the ring runs
                // counterclockwise from the top.
                var angle = -Mathf.Deg2Rad * (180 + i * (360f / (circlePrecision * 2)));
                var direction = new Vector2(-(float)System.Math.Sin(angle), -(float)System.Math.Cos(angle));

                // Even indices sit on the outer radius of 165 and odd indices on the inner radius
                // of 140, so the band is 25 units wide.
                HealthCircleVertices[i] = direction * 165;
                HealthCircleVertices[i + 1] = direction * 140;

                var uv = new Vector2(normalizedIndex, 0.5f);
                HealthCircleUVs[i] = uv;
                HealthCircleUVs[i + 1] = uv;
            }

            var t = 0;
            for (int i = 0; i < circlePrecision; i++) {
                // Segment i joins its pair (2i, 2i+1) to the next pair (2i+2, 2i+3) with two
                // triangles that share the edge from 2i+2 to 2i+1.
                HealthCircleTriangleArray[t++] = (i * 2);
                HealthCircleTriangleArray[t++] = (i * 2) + 2;
                HealthCircleTriangleArray[t++] = (i * 2) + 1;
                HealthCircleTriangleArray[t++] = (i * 2) + 2;
                HealthCircleTriangleArray[t++] = (i * 2) + 3;
                HealthCircleTriangleArray[t++] = (i * 2) + 1;
            }
        }

        public void Initialize() {
            // Spin is in degrees per second, since it feeds eulerAngles z: a random sign times 36
            // to 54. For example, -45 turns a full circle in 8 s.
            rotationVelocity = Ice.IceCore.Random.NextSign() * Ice.IceCore.Random.NextFloat(36f, 54.000004f);

            scaleFluctuationCurve = new Curve { PostLoop = CurveLoopType.Oscillate };
            for (int i = 0; i < 20; i++) {
                // 20 keys every 0.5 s cover 0 to 9.5 s with a random scale of 0.8 to 1.2, and the
                // Oscillate post-loop keeps the pulse going after that.
                scaleFluctuationCurve.Keys.Add(new CurveKey(i * 0.5f, Ice.IceCore.Random.NextFloat(0.8f, 1.2f)));
            }

            BuildHealthCircleMesh();

            materialPropertyBlock = new MaterialPropertyBlock();
            // Every instance refreshes these static IDs, and the same names always map to the same
            // IDs.
            colorPropertyId = Shader.PropertyToID("_Color");
            cutoffPropertyId = Shader.PropertyToID("_Cutoff");
        }

        void BuildHealthCircleMesh() {
            healthCircleMesh = new Mesh();

            // Needs HealthMeshFilter assigned. Each instance gets its own Mesh built from the
            // shared static arrays.
            HealthMeshFilter.mesh = healthCircleMesh;

            healthCircleMesh.vertices = HealthCircleVertices;
            healthCircleMesh.triangles = HealthCircleTriangleArray;
            healthCircleMesh.uv = HealthCircleUVs;
            // The bounds are 330 x 330 x 2 around the origin, so the extents equal the outer
            // radius of 165.
            healthCircleMesh.bounds = new Bounds(Vector3.zero, new Vector3(165, 165, 1) * 2);
        }

        void UpdateHealthCircle() {
            // A station not connected with the player, at a zoom where the curve gives 0.5, draws
            // the ring at 0.2 x 0.5 = 0.1 alpha.
            float healthCircleOpacity = Station.ConnectedWithPlayer ? 1f : 0.2f;
            healthCircleOpacity *= healthCircleVisibilityCurvePrecomp.Evaluate(Ice.IceCore.Game.MyCamera.Zoom);
            var circleColor = Station.Team.Color;
            circleColor.a = healthCircleOpacity;
            // For example, 30 of 120 health gives a fraction of 0.25 and a cutoff of 0.75.
            float fraction = Station.Health / Station.MaxHealth;
            var cutoff = 1f - fraction;//meshRenderer is wrong way up so 1 - is needed to fill the correct way
            materialPropertyBlock.SetColor(colorPropertyId, circleColor);
            materialPropertyBlock.SetFloat(cutoffPropertyId, cutoff);
            // The property block carries colour and cutoff per renderer, so the stations can share
            // one material.
            HealthCircleMeshRenderer.SetPropertyBlock(materialPropertyBlock);
        }

        public void UpdateEntity(float dt) {
            // Nothing is drawn here; UpdateUnity reads elapsed and rotation later.
            elapsed += dt;
            rotation += rotationVelocity * dt;
        }

        public void UpdateUnity() {
            #region blah
            float scaleFluctuation = scaleFluctuationCurve.Evaluate(elapsed);
            // The pulse multiplies the station's own size, e.g. size 2 at pulse 1.1 gives scale
            // 2.2.
            float scaleFinal = Station.Size * scaleFluctuation;

            float alpha = Station.ConnectedWithPlayer ? 1f : 0.1f;

            transform.position = Station.Position;

            Sprite.transform.position = Station.Position;
            Sprite.color = Station.Team.Color.MultiplyAlpha(alpha);
            Sprite.transform.eulerAngles = new Vector3(0, 0, rotation);
            Sprite.transform.localScale = new Vector3(scaleFinal, scaleFinal, 1);

            // The shadow sits 8 units below the sprite with the same spin and scale. Its alpha is
            // 0.4 times the link alpha, e.g. 0.04 when not connected.
            SpriteShadow.transform.position = Station.Position + new Vector2(0, -8);
            SpriteShadow.color = Station.Team.Color.MultiplyAlpha(0.4f).MultiplyAlpha(alpha);
            SpriteShadow.transform.eulerAngles = new Vector3(0, 0, rotation);
            SpriteShadow.transform.localScale = new Vector3(scaleFinal, scaleFinal, 1);

            // Health
            var hp = Station.Health;
            if (hp < 0)
                hp = 0;
            
            // The text changes only when health moves more than 0.5 from the last shown value. The
            // "0" format rounds, so 99.7 shows 100.
            if (Mathf.Abs(hp - prevHealth) > 0.5f) {
                prevHealth = hp;
                HealthText.text = hp.ToString("0");
            }

            // The text follows the same pulse: 50 x 0.8 to 1.2 gives a scale of 40 to 60.
            var textScale = 50 * scaleFluctuation;
            var healthTextOpacity = healthTextVisibilityCurvePrecomp.Evaluate(Ice.IceCore.Game.MyCamera.Zoom);
            HealthText.color = Station.Team.Color.MultiplyAlpha(alpha).MultiplyAlpha(healthTextOpacity);
            HealthText.transform.localScale = new Vector3(textScale, textScale, 1);

            UpdateHealthCircle();
            #endregion
        }
    }
}
