/*
 * Draws an expanding, fading ring in a team's colour using a sprite renderer taken from
 * TouchWavePool in the constructor. Each Update grows the size linearly and sets transparency to
 * one minus a cubic ease-out of normalised life. Once transparency falls below zero, it hides the
 * sprite, returns it to the pool and sets Remove. Drawn scale is multiplied by a curve of camera
 * zoom.
 */
using UnityEngine;
using BlueTween;

namespace Ice
{
    public class TouchWave
    {
        static TouchWave()
        {
            scaleCurve = new Curve()
            {
                PreLoop = CurveLoopType.Constant,
                PostLoop = CurveLoopType.Constant,
            };

            // Zoom 0.4 or below keeps full size and zoom 3 or above shrinks the ring to 5%,
            // because both loops are constant.
            scaleCurve.Keys.Add(new CurveKey(0.4f, 1f));
            scaleCurve.Keys.Add(new CurveKey(3f, 0.05f));
        }

        private static Curve scaleCurve;

        public Vector2 Position;
        public bool Remove;
        public Team Team;

        private BlueTween.CubicEase ease = new BlueTween.CubicEase() { EasingMode = BlueTween.EasingMode.EaseOut };
        private float size;
        private float transparency;
        private float life;
        private float sizeSpeed;
        private float targetLife;

        private UnityEngine.SpriteRenderer unityObject;

        public TouchWave()
        {
            if ((IceCore.Game.ControlMode == ControlMode.Simple) == true)
            {
                targetLife = 0.8f;
                // In simple mode the ring grows 2400 units in 0.8 seconds, which is 3000 units per
                // second.
                sizeSpeed = 2400 / targetLife;
            }
            else
            {
                targetLife = 1f;
                sizeSpeed = TeamController.MoveDistance * 2 / targetLife;
            }

            unityObject = TouchWavePool.instance.GetFromPool();
        }

        public void Update(float dt)
        {
            size += dt * sizeSpeed;
            // Life is normalised so that 1 is reached after targetLife seconds.
            life += (1f / targetLife) * dt;
            transparency = 1f - ease.Ease(life);

            if (transparency < 0f)
            {
                Remove = true;
                unityObject.gameObject.SetActive(false);
                TouchWavePool.instance.FreeToPool(unityObject);
            }
            else
            {
                // A sprite taken from the pool may be inactive, so it is switched on at its first
                // visible frame.
                if (unityObject.gameObject.activeSelf == false)
                {
                    unityObject.gameObject.SetActive(true);
                }

                Color c = Team.Color;
                // Alpha peaks at 0.7 rather than fully opaque.
                c.a = transparency * 0.7f;
                float s = size * scaleCurve.Evaluate(IceCore.Game.MyCamera.Zoom);

                unityObject.color = c;
                unityObject.transform.position = Position;
                unityObject.transform.localScale = new Vector3(s, s, 1f);
            }
        }

        public void Draw()
        {
        }
    }
}
