/*
 * Drives Unity's main orthographic camera from a 2D position and a zoom factor, and saves or
 * restores both along with the rotation. Move and zoom calls change Position and Zoom.
 * UpdateUnityCamera, run each Update and inside the zoom methods, clamps both values and writes
 * them to Camera.main. Zooming keeps the world point under a given screen point still by comparing
 * that point's world position before and after the change.
 */
using System;
using UnityEngine;

namespace Ice
{
    public class MyCamera
    {
        public Vector2 Position;
        public float Zoom;
        public float Rotation;
        Vector2 origin;

        BoundingBox ViewBox;
        float ViewRadiusSquared = 0f;

        float originalUnityCameraSize = 600;

        public MyCamera()
        {
            Zoom = 1f;
            this.origin = IceCore.Resolution.Size / 2;
        }

        static Curve positionMoveCurve;

        static MyCamera()
        {
            Curve curve = new Curve();
            curve.PostLoop = CurveLoopType.Constant;
            curve.PreLoop = CurveLoopType.Constant;

            positionMoveCurve = curve;

            positionMoveCurve.Keys.Add(new CurveKey(0, 300));
            positionMoveCurve.Keys.Add(new CurveKey(300, 1000));
            positionMoveCurve.Keys.Add(new CurveKey(1000, 2000));
        }

        public CameraSave MakeSave()
        {
            return new CameraSave
            {
                Position = this.Position,
                Rotation = this.Rotation,
                Zoom = this.Zoom,
            };
        }

        public void LoadSave(CameraSave save)
        {
            this.Position = save.Position;
            this.Rotation = save.Rotation;
            this.Zoom = save.Zoom;
        }


        public void MoveTo(Vector2 pos)
        {
            Position = pos;
            return;
        }

        public void MoveBy(Vector2 diff)
        {
            Camera camera = Camera.main;
            // orthographicSize is half the visible height in world units, so this ratio converts
            // screen pixels to world units. With size 600 on a 1200-pixel-high view, one pixel is
            // one unit.
            var ratio = (camera.orthographicSize / camera.pixelHeight) * 2;
            Position += diff * ratio;
        }

        public void ZoomTo(float zoom, Vector2 origin)
        {
            // The new zoom is pushed to the camera before the second conversion, which is what
            // makes newPos differ. Shifting by oldPos - newPos puts the same world point back
            // under origin.
            var oldPos = ScreenToWorldSpace(origin);
            Zoom = zoom;
            UpdateUnityCamera();
            var newPos = ScreenToWorldSpace(origin);
            var diff = oldPos - newPos;
            Position += diff;
        }

        public void ZoomBy(float diff, Vector2 origin)
        {
            // Same pinning as ZoomTo, but diff is added to the current zoom, and the clamp in
            // UpdateUnityCamera can cut it short.
            var oldPos = ScreenToWorldSpace(origin);
            Zoom += diff;
            UpdateUnityCamera();
            var newPos = ScreenToWorldSpace(origin);
            var d = oldPos - newPos;
            Position += d;
        }

        public void RotateTo(float rot)
        {
            return;
        }

        public void Update(float dt)
        {
            UpdateUnityCamera();
        }

        void UpdateUnityCamera()
        {
            if (IceCore.Resolution.TinyMode)
            {
                // Tiny screens get a higher minimum zoom, 0.25 instead of 0.2, so the view can
                // widen less.
                Zoom = Mathf.Clamp(Zoom, 0.25f, 2f);
            }
            else
            {
                Zoom = Mathf.Clamp(Zoom, 0.2f, 2f);
            }
            // Keeps the camera within WorldRadius + 500 of the origin by scaling Position back
            // onto that circle along its own direction.
            if (Position.magnitude > IceCore.Game.WorldRadius + 500)
            {
                var dir = Position;
                dir.Normalize();
                Position = dir * (IceCore.Game.WorldRadius + 500);
            }
            var pos = (Vector3)Position;
            // Fixed camera depth; only x and y follow Position.
            pos.z = -15;

            var camera = Camera.main;
            camera.transform.position = pos;
            // Higher zoom shrinks the visible area: zoom 2 gives size 300, and zoom 0.2 gives
            // 3000.
            camera.orthographicSize = originalUnityCameraSize / Zoom;
        }

        private void CreateTransformMatrix()
        {
        }

        public Vector2 ScreenToWorldSpace(Vector2 pos)
        {
            // Uses the current Camera.main settings, which is why the zoom methods update the
            // camera before converting.
            return Camera.main.ScreenToWorldPoint(pos);
        }

        public bool IsInView(Vector2 pos, float boundsSquared)
        {
            return true;
        }

        /// <summary>
        /// Steps value toward target by dt * speed and snaps to target if the step would pass it.
        /// For example, value 0, target 1, dt 0.1 and speed 20 give 2; the sign flips, so 1 is
        /// returned.
        /// </summary>
        private static float MoveValue(float value, float target, float dt, float speed)
        {
            if (value == target)
                return target;

            int sign1 = Math.Sign(target - value);
            value += sign1 * dt * speed;
            int sign2 = Math.Sign(target - value);
            if (sign1 == sign2)
                return value;

            return target;
        }


    }

}
