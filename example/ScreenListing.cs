// The `screen` block: what the screen shows, one line per visible thing, top of the screen first;
// world things count only when their position is on the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class ScreenListing
{
    /// <summary>
    /// Screen-space items (Text and Image) use their own rect positions. World items with a label
    /// or sprite are projected through the main camera.
    /// </summary>
    public static void Write(TextWriter output)
    {
        var placed = new List<(Vector2 at, string line)>();
        // Unlabelled sprites are not listed one by one; they are counted per root object name and
        // hex colour.
        var groups = new Dictionary<(string name, string color), int>();
        Camera camera = Camera.main;

        foreach (GameObject obj in EngineLoop.Objects.ToList())
        {
            if (!obj.activeInHierarchy)
                continue;

            Text text = obj.GetComponent<Text>();
            // Alpha 0 hides an item. An object with both a Text and an Image gives two lines.
            if (text != null && text.color.a > 0)
            {
                Vector2 at = text.rectTransform.position;
                placed.Add((at, string.Format("text \"{0}\" at {1} size {2} color {3}",
                    text.text.Replace("\n", "\\n"), Xy(at), text.fontSize, Hex(text.color))));
            }

            Image image = obj.GetComponent<Image>();
            if (image != null && image.color.a > 0)
            {
                Vector2 at = image.rectTransform.position;
                Vector2 size = image.rectTransform.rect.size;
                placed.Add((at, string.Format("image {0} at {1} size {2} color {3}",
                    image.sprite != null ? image.sprite.name : "none", Xy(at), Xy(size), Hex(image.color))));
            }

            SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
            tk2dTextMesh label = obj.GetComponent<tk2dTextMesh>();
            // Without a main camera, world objects are skipped entirely; UI items above are still
            // listed.
            if (camera == null || (label == null && sprite == null))
                continue;
            Vector2 on = camera.WorldToScreenPoint(obj.transform.position);
            // Points beyond the screen's pixel width or height, or below zero, are dropped. Points
            // exactly on an edge still count.
            if (on.x < 0 || on.y < 0 || on.x > UnityEngine.Screen.width || on.y > UnityEngine.Screen.height)
                continue;
            if (label != null)
            {
                // When an object has both a label and a SpriteRenderer, the sprite's colour
                // decides visibility and is printed. Such an object is listed as a label and never
                // counted in a group.
                Color color = sprite != null ? sprite.color : label.color;
                if (color.a > 0)
                    placed.Add((on, string.Format("label \"{0}\" at {1} color {2}", label.text, Xy(on), Hex(color))));
            }
            else if (sprite.color.a > 0)
            {
                var key = (Root(obj).name, Hex(sprite.color));
                groups.TryGetValue(key, out int count);
                groups[key] = count + 1;
            }
        }

        output.WriteLine("screen");
        // Sorting uses larger y first, then smaller x, both on rounded pixels, so items within
        // half a pixel of each other share a row.
        foreach (var item in placed.OrderByDescending(p => Round(p.at.y)).ThenBy(p => Round(p.at.x)))
            output.WriteLine(item.line);
        // Ordinal comparison keeps the group order the same whatever the current culture.
        foreach (var group in groups.OrderBy(g => g.Key.name, StringComparer.Ordinal).ThenBy(g => g.Key.color, StringComparer.Ordinal))
            output.WriteLine("sprites {0} x{1} color {2}", group.Key.name, group.Value, group.Key.color);
    }

    static GameObject Root(GameObject obj)
    {
        Transform t = obj.transform;
        while (t.parent != null)
            t = t.parent;
        return t.gameObject;
    }

    static string Xy(Vector2 v)
    {
        return Round(v.x) + "," + Round(v.y);
    }

    static int Round(float v)
    {
        // Midpoints round away from zero: 2.5 gives 3, and -2.5 gives -3.
        return (int)Math.Round(v, MidpointRounding.AwayFromZero);
    }

    static string Hex(Color c)
    {
        // The four channels come in RGBA order, each clamped to 0..1 and scaled to 0..255. Opaque
        // white is FFFFFFFF, and an alpha of 0.5 gives 127.5, which rounds to 128, or 80.
        return string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => Round(Math.Clamp(v, 0f, 1f) * 255).ToString("X2")));
    }
}
