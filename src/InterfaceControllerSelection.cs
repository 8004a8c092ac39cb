/*
 * Draws a pair of marker sprites, each with a faint drop shadow, to the left and right of a point
 * so they bracket an item of a given width. Callers set the public fields. Initialize creates the
 * four images using Size, and every Update re-applies visibility, colour, scale and position from
 * those fields. Stop deactivates the images and Exit destroys them.
 */
using UnityEngine;
using UnityEngine.UI;
using Ice;

public class InterfaceControllerSelection : ScreenElement
{
    public bool Visible = false;

    public float Transparency = 0;
    public Vector2 Position = new Vector2();
    public float Scale = 0;
    /// <summary>
    /// Read only in Initialize as the images' base width, so it must be set before then; Scale, by
    /// contrast, is re-applied every frame.
    /// </summary>
    public float Size = 0;
    /// <summary>
    /// Width of the bracketed item in unscaled units; Update turns it into the markers' distance
    /// from Position.
    /// </summary>
    public float Width = 0;
    public Color Color;

    private Image leftMarker;
    private Image leftMarkerShadow;

    private Image rightMarker;
    private Image rightMarkerShadow;

    public InterfaceControllerSelection()
    {
    }

    public override void Initialize()
    {

         leftMarker = UIPrefabProvider.instance.CreateNewImageItem();
         leftMarkerShadow = UIPrefabProvider.instance.CreateNewImageItem();
         rightMarker = UIPrefabProvider.instance.CreateNewImageItem();
         rightMarkerShadow = UIPrefabProvider.instance.CreateNewImageItem();

        leftMarker.sprite = SpriteImageProvider.instance.MarkerLeft;
        leftMarker.rectTransform.sizeDelta = new Vector2(Size, Size);
        // Pivot x of 1 puts the left marker's right edge on its position, and pivot x of 0 below
        // puts the right marker's left edge there, so both extend outward from the gap.
        leftMarker.rectTransform.pivot = new Vector2(1, 0.5f);

        leftMarkerShadow.sprite = SpriteImageProvider.instance.MarkerLeft;
        leftMarkerShadow.rectTransform.sizeDelta = new Vector2(Size, Size);
        leftMarkerShadow.rectTransform.pivot = new Vector2(1, 0.5f);

        rightMarker.sprite = SpriteImageProvider.instance.MarkerRight;
        rightMarker.rectTransform.sizeDelta = new Vector2(Size, Size);
        rightMarker.rectTransform.pivot = new Vector2(0, 0.5f);

        rightMarkerShadow.sprite = SpriteImageProvider.instance.MarkerRight;
        rightMarkerShadow.rectTransform.sizeDelta = new Vector2(Size, Size);
        rightMarkerShadow.rectTransform.pivot = new Vector2(0, 0.5f);

        SetAspectRatioFitter(leftMarker);
        SetAspectRatioFitter(leftMarkerShadow);
        SetAspectRatioFitter(rightMarker);
        SetAspectRatioFitter(rightMarkerShadow);

        base.Initialize();
    }

    private void SetAspectRatioFitter(MonoBehaviour obj)
    {
        // Needs the object to carry an AspectRatioFitter and an Image with a sprite; the fitter's
        // ratio is the sprite's width over height.
        var aspectRatioFitter = obj.GetComponent<AspectRatioFitter>();
        var sprite = obj.GetComponent<Image>().sprite;

        // Get size of actual sprite
        Vector3 spriteSize = sprite.bounds.size;

        // Calculate aspect aspect ratio of sprite
        float spriteAspectRatio = spriteSize.x / spriteSize.y;

        // Set aspect ratio, and mode to width controls height
        aspectRatioFitter.aspectRatio = spriteAspectRatio;

        // Set height to auto size
        if(SizeMeasurment.Vertical == SizeMeasurment.Vertical)
        {
            // Every marker gets WidthControlsHeight, because the condition compares the same enum
            // value with itself.
            aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
        }
        else
        {
            aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
        }
    }

    public override void Stop()
    {
        // Update re-activates the images on its next call if Visible is still true.
        leftMarker.gameObject.SetActive(false);
        leftMarkerShadow.gameObject.SetActive(false);

        rightMarker.gameObject.SetActive(false);
        rightMarkerShadow.gameObject.SetActive(false);
    }

    public override void Update(float dt)
    {

        // Visibility is re-applied on every frame rather than only on change.
        if (!Visible)
        {
            leftMarker.gameObject.SetActive(false);
            leftMarkerShadow.gameObject.SetActive(false);

            rightMarker.gameObject.SetActive(false);
            rightMarkerShadow.gameObject.SetActive(false);

            return;
        }
        else
        {
            leftMarker.gameObject.SetActive(true);
            leftMarkerShadow.gameObject.SetActive(true);

            rightMarker.gameObject.SetActive(true);
            rightMarkerShadow.gameObject.SetActive(true);

        }

        var color = Color;

        color.a = Transparency;
        leftMarker.color = color;
        rightMarker.color = color;
        // The shadow keeps the colour at 40 percent of the marker's alpha: Transparency 0.5 gives
        // the shadow 0.2.
        color.a = color.a * 0.4f;
        leftMarkerShadow.color = color;
        rightMarkerShadow.color = color;

        var scale = Scale;
        leftMarker.rectTransform.localScale = new Vector3(scale, scale, 1);
        leftMarkerShadow.rectTransform.localScale = new Vector3(scale, scale, 1);
        rightMarker.rectTransform.localScale = new Vector3(scale, scale, 1);
        rightMarkerShadow.rectTransform.localScale = new Vector3(scale, scale, 1);

        // Example: Width 200 at resolution scale 1 gives 135 pixels, so the left marker's right
        // edge sits at Position.x - 135 and the right marker's left edge at Position.x + 135.
        var offset = new Vector2(Width / 2 + 35, 0) * IceCore.Resolution.Scale;

        leftMarker.rectTransform.position = Position - offset;
        rightMarker.rectTransform.position = Position + offset;
        // Both shadows are moved by the same offset as the scaled marker height below.
        leftMarkerShadow.rectTransform.position = Position - offset - GetShadowOffset();
        rightMarkerShadow.rectTransform.position = Position + offset - GetShadowOffset();
    }

    private Vector2 GetShadowOffset()
    {
        float scale = Scale;
        // Uses the rect height set by the aspect ratio fitter, so the offset follows the sprite's
        // shape as well as Scale.
        var height = leftMarker.rectTransform.rect.height;
        float scaleH = (height * scale) / 100.0f;
        // Example: a rect height of 100 at Scale 1 gives scaleH 1, so the shadow moves 6 pixels
        // times the resolution scale; subtracting it from the position lowers the shadow, since y
        // grows upward.
        return new Vector2(0, 6) * IceCore.Resolution.Scale * scaleH;
    }

    public override void Exit()
    {
        UIPrefabProvider.instance.DestroyItem(leftMarker.gameObject);
        UIPrefabProvider.instance.DestroyItem(leftMarkerShadow.gameObject);

        UIPrefabProvider.instance.DestroyItem(rightMarker.gameObject);
        UIPrefabProvider.instance.DestroyItem(rightMarkerShadow.gameObject);

    }

}
