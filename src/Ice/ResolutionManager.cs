/*
 * Records the screen size in pixels, a scale relative to a 720-pixel short side, and a Tiny or
 * Tablet mode. Initialize sets all three once from the raw screen width and height. Update
 * refreshes size and scale on each call, treating the longer side as the width.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Ice
{
    public class ResolutionManager
    {
        public Vector2 Size;
        public int Width, Height;
        public float Scale;

        public ResolutionMode Mode;

        public bool TinyMode { get { return Mode == ResolutionMode.Tiny; } }
        public bool TabletMode { get { return Mode == ResolutionMode.Tablet; } }

        public ResolutionManager()
        {
        }

        public void Initialize()
        {
            Width = UnityEngine.Screen.width;
            Height = UnityEngine.Screen.height;

            Size = new Vector2(Width, Height);

            // For example, a 1080-pixel short side gives a Scale of 1.5.
            Scale = Mathf.Min(Size.x, Size.y) / 720f;

            int width = UnityEngine.Screen.width;
            int height = UnityEngine.Screen.height;
            float dpi = UnityEngine.Screen.dpi;

            // A dpi of 0 makes these floats infinite, so minInch is not below 600 and Mode becomes
            // Tablet.
            float widthInInch = width / dpi;
            float heightInInch = height / dpi;
            float minInch = Math.Min(widthInInch, heightInInch);
            if (minInch < 600.0f)
            {
                Mode = ResolutionMode.Tiny;
            }
            else
            {
                Mode = ResolutionMode.Tablet;
            }
        }

        public void Update()
        {
            // Width is always the longer side here, unlike Initialize, which keeps the raw order.
            Width = Mathf.Max(UnityEngine.Screen.width, UnityEngine.Screen.height);
            Height = Mathf.Min(UnityEngine.Screen.width, UnityEngine.Screen.height);

            Size = new Vector2(Width, Height);

            Scale = Mathf.Min(Size.x, Size.y) / 720f;
        }
    }
}
