/*
 * Shows a colored square and a text label as a screen element, each with a fainter shadow copy.
 * Initialize creates the four UI items through UIPrefabProvider and flips the given positions to
 * count from the top edge. LoadContent then sets the square sprite, so it must follow Initialize.
 * Start shows the items and runs a tween that fades transparency from 0 to 1. Each Update rewrites
 * visibility, text, colors and positions from the public fields; Stop hides the items and Exit
 * destroys them.
 */
using System;
using Ice;
using UnityEngine;
using RectTransform = UnityEngine.RectTransform;
using BlueTween;
using UnityEngine.UI;

class InterfaceTeamScore : ScreenElement
{
    /// <summary>
    /// Base color of the square and text; its alpha is replaced by transparency on every update.
    /// </summary>
    public Color Color;
    public String Text;
    public Vector2 PositionSquare;
    public Vector2 PositionText;
    public float ImageSize;
    public float FontSize;

    /// <summary>
    /// Checked on every update; false hides all four items even while the element is started.
    /// </summary>
    public bool Visible;

    float transparency;

    /// <summary>
    /// Set true when the fade-in tween finishes.
    /// </summary>
    bool ready;

    UnityEngine.UI.Image unityImageItem;
    UnityEngine.UI.Image unityImageItemShadow;
    UnityEngine.UI.Text unityTextItem;
    UnityEngine.UI.Text unityTextItemShadow;

    public override void Initialize()
    {
        InitUnity();

        base.Initialize();
    }

    private void InitUnity()
    {
        // Positions are given as measured from the top edge, e.g. y 40 on a 720-pixel-high screen
        // becomes 680. Because of this flip, InitUnity must run only once per element.
        PositionSquare.y = IceCore.Resolution.Size.y - PositionSquare.y;
        PositionText.y = IceCore.Resolution.Size.y - PositionText.y;

        unityImageItem = UIPrefabProvider.instance.CreateNewImageItem();
        unityImageItem.color = Color;
        unityImageItem.rectTransform.position = PositionSquare;
        unityImageItem.rectTransform.sizeDelta = new Vector2(ImageSize, ImageSize);

        unityImageItemShadow = UIPrefabProvider.instance.CreateNewImageItem();
        unityImageItemShadow.color = Color;
        unityImageItemShadow.rectTransform.position = PositionSquare;
        unityImageItemShadow.rectTransform.sizeDelta = new Vector2(ImageSize, ImageSize);

        unityTextItem = UIPrefabProvider.instance.CreateNewTextItem();
        unityTextItem.text = Text;
        unityTextItem.color = Color;
        unityTextItem.fontSize = (int)FontSize;
        unityTextItem.rectTransform.position = PositionText;
        // A pivot at the left middle makes PositionText the left end of the text, so longer text
        // extends to the right.
        unityTextItem.rectTransform.pivot = new Vector2(0, 0.5f);

        unityTextItemShadow = UIPrefabProvider.instance.CreateNewTextItem();
        unityTextItemShadow.text = Text;
        unityTextItemShadow.color = Color;
        unityTextItemShadow.fontSize = (int)FontSize;
        unityTextItemShadow.rectTransform.position = PositionText;
        unityTextItemShadow.rectTransform.pivot = new Vector2(0, 0.5f);

        // With Horizontal, height follows the preferred size and width stays as set by sizeDelta.
        SetContentSizeFitter(unityImageItem.GetComponent<UnityEngine.UI.ContentSizeFitter>(), SizeMeasurment.Horizontal);
        SetContentSizeFitter(unityImageItemShadow.GetComponent<UnityEngine.UI.ContentSizeFitter>(), SizeMeasurment.Horizontal);
    }

    private void SetContentSizeFitter(UnityEngine.UI.ContentSizeFitter fitter, SizeMeasurment measurment)
    {
        if (measurment == SizeMeasurment.Horizontal)
        {
            fitter.horizontalFit = UnityEngine.UI.ContentSizeFitter.FitMode.Unconstrained;
            fitter.verticalFit = UnityEngine.UI.ContentSizeFitter.FitMode.PreferredSize;
        }
        else
        {
            fitter.horizontalFit = UnityEngine.UI.ContentSizeFitter.FitMode.PreferredSize;
            fitter.verticalFit = UnityEngine.UI.ContentSizeFitter.FitMode.Unconstrained;
        }
    }

    public override void Start()
    {
        unityImageItem.gameObject.SetActive(true);
        unityImageItemShadow.gameObject.SetActive(true);
        unityTextItem.gameObject.SetActive(true);
        unityTextItemShadow.gameObject.SetActive(true);

        // Calling UpdateUnity with transparency 0 makes the items start invisible right after they
        // are activated.
        transparency = 0;
        ready = false;
        UpdateUnity();

        var tween = IceCore.TweenManager.CreateTween();
        // The fade-in length is random between 0.2 and 0.4 seconds on each start, so several
        // scores started together finish their fades at different times.
        tween.To((value) => transparency = value, 0, 1, System.TimeSpan.FromSeconds(IceCore.Random.NextFloat(0.2f, 0.4f)), LinearEase.Instance);
        tween.Call(() =>
        {
            ready = true;
        });
        tween.Start();

        base.Start();
    }

    public override void Stop()
    {
        // Items are only deactivated; the next Update turns them back on while Visible is true.
        unityImageItem.gameObject.SetActive(false);
        unityImageItemShadow.gameObject.SetActive(false);
        unityTextItem.gameObject.SetActive(false);
        unityTextItemShadow.gameObject.SetActive(false);
    }

    public override void LoadContent()
    {
        unityImageItem.sprite = SpriteImageProvider.instance.StationSquare;
        unityImageItemShadow.sprite = SpriteImageProvider.instance.StationSquare;
    }

    public override void Update(float dt)
    {
        UpdateUnity();
    }

    private void UpdateUnity()
    {
        if (!Visible)
        {
            unityImageItem.gameObject.SetActive(false);
            unityImageItemShadow.gameObject.SetActive(false);
            unityTextItem.gameObject.SetActive(false);
            unityTextItemShadow.gameObject.SetActive(false);

            return;
        }

        unityTextItem.gameObject.SetActive(true);
        unityTextItemShadow.gameObject.SetActive(true);
        unityImageItem.gameObject.SetActive(true);
        unityImageItemShadow.gameObject.SetActive(true);

        unityTextItem.text = Text;
        unityTextItemShadow.text = Text;

        Color color = Color;

        color.a = transparency;

        unityImageItem.color = color;
        unityTextItem.color = color;

        // Shadows use 40% of the main alpha.
        color.a = color.a * 0.4f;

        unityImageItemShadow.color = color;
        unityTextItemShadow.color = color;

        unityImageItem.rectTransform.position = PositionSquare;
        // Shadows sit below the items, 4 scaled pixels for the square and 2 for the text; Scale
        // 1.5 gives 6 and 3.
        unityImageItemShadow.rectTransform.position = PositionSquare - GetShadowOffset();

        unityTextItem.rectTransform.position = PositionText;
        unityTextItemShadow.rectTransform.position = PositionText - GetShadowOffsetText();
    }

    private Vector2 GetShadowOffset()
    {
        return new Vector2(0, 4) * IceCore.Resolution.Scale;
    }

    private Vector2 GetShadowOffsetText()
    {
        return new Vector2(0, 2) * IceCore.Resolution.Scale;
    }

    public override void Exit()
    {
        // Releases all four UI items through UIPrefabProvider.
        UIPrefabProvider.instance.DestroyItem(unityImageItem.gameObject);
        UIPrefabProvider.instance.DestroyItem(unityImageItemShadow.gameObject);
        UIPrefabProvider.instance.DestroyItem(unityTextItem.gameObject);
        UIPrefabProvider.instance.DestroyItem(unityTextItemShadow.gameObject);
    }
}
