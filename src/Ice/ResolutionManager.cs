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
            Width = Screen.width;
            Height = Screen.height;

            Size = new Vector2(Width, Height);

            Scale = Mathf.Min(Size.x, Size.y) / 720f;

            int width = Screen.width;
            int height = Screen.height;
            float dpi = Screen.dpi;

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
            Width = Mathf.Max(Screen.width, Screen.height);
            Height = Mathf.Min(Screen.width, Screen.height);

            Size = new Vector2(Width, Height);

            Scale = Mathf.Min(Size.x, Size.y) / 720f;
        }
    }
}
