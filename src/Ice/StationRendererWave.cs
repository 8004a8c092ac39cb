/*
 * Describes one expanding wave: Update grows size at a random 250 to 400 units per second and
 * fades transparency by 0.25 per second, setting Remove after about 4 s.
 */
using System;
using UnityEngine;

namespace Ice
{
    public class StationRendererWave
    {
        public Vector2 Position;
        public bool Remove;
        public Color Color;

        float size;
        float speed;
        float transparency = 1;

        public StationRendererWave()
        {
            speed = IceCore.Random.Next(250, 400);
        }

        public void Update(float dt)
        {
            size += dt * speed;
            transparency -= 0.25f * dt;
            if (transparency < 0) Remove = true;
        }

        public void Draw()
        {}
    }
}
