/*
 * Shows an orange text label with a fainter shadow copy that fades in while Visible is set.
 * Initialize flips the position to count from the top edge, creates both text items and picks
 * their pivot from the resolution mode. Each Update then moves transparency toward 1, or resets it
 * to 0, and pushes the text, colors and shadow position to the items.
 */
using System;
using Ice;
using UnityEngine;
using RectTransform = UnityEngine.RectTransform;
using BlueTween;
using UnityEngine.UI;

public class InterfaceUpgradesAvailLabel : ScreenElement
{
    public Vector2 Position;
    public String Text;
    public float Size;

    public bool Visible;

    float transparency;

    bool ready;

    UnityEngine.UI.Text unityTextItem;
    UnityEngine.UI.Text unityTextItemShadow;

    public override void Initialize()
    {
        InitUnity();

        base.Initialize();
    }

    private void InitUnity()
    {
        // Measured from the top edge, so this flip must happen only once per element.
        Position.y = IceCore.Resolution.Size.y - Position.y;

        unityTextItem = UIPrefabProvider.instance.CreateNewTextItem();
        unityTextItemShadow = UIPrefabProvider.instance.CreateNewTextItem();

        InitAnchor();

        unityTextItem.text = Text;
        unityTextItem.color = XnaColors.Orange;
        unityTextItem.fontSize = (int)Size;
        unityTextItem.rectTransform.position = Position;

        unityTextItemShadow.text = Text;
        unityTextItemShadow.color = XnaColors.Orange;
        unityTextItemShadow.fontSize = (int)Size;
        unityTextItemShadow.rectTransform.position = Position;
    }

    private void InitAnchor()
    {
        // A pivot at the right middle makes Position the right end of the text in Tiny and Tablet
        // modes; otherwise it is the left end.
        if (IceCore.Resolution.TinyMode || IceCore.Resolution.TabletMode)
        {
            unityTextItem.rectTransform.pivot = new Vector2(1, 0.5f);
            unityTextItemShadow.rectTransform.pivot = new Vector2(1, 0.5f);
        }
        else
        {
            unityTextItem.rectTransform.pivot = new Vector2(0, 0.5f);
            unityTextItemShadow.rectTransform.pivot = new Vector2(0, 0.5f);
        }
    }

    public override void Start()
    {
        unityTextItem.gameObject.SetActive(true);
        unityTextItemShadow.gameObject.SetActive(true);

        transparency = 0;
        // The label counts as ready at once, and its fade is driven by Update rather than a tween.
        ready = true;
        UpdateUnity();

        base.Start();
    }

    public override void Stop()
    {
        unityTextItem.gameObject.SetActive(false);
        unityTextItemShadow.gameObject.SetActive(false);
    }

    public override void Update(float dt)
    {
        if (Visible)
        {
            // Fades in over 0.3 seconds: at dt 0.1, transparency goes 0.33, 0.67, 1.0. Hiding
            // drops it to 0 at once, so each reappearance fades in again.
            transparency += (1/0.3f) * dt;
            if (transparency > 1)
            {
                transparency = 1;
            }
        }
        else
        {
            transparency = 0f;
        }
        UpdateUnity();
    }

    private void UpdateUnity()
    {
        // Both items are rewritten only when Text differs from what is shown.
        if (unityTextItem.text != Text)
        {
            unityTextItem.text = Text;
            unityTextItemShadow.text = Text;
        }

        Color color = XnaColors.Orange;

        color.a = transparency;

        unityTextItem.color = color;

        color.a = color.a * 0.4f;

        unityTextItemShadow.color = color;

        // Only the shadow is repositioned each frame; the main item keeps the position set in
        // InitUnity.
        unityTextItemShadow.rectTransform.position = Position - GetShadowOffset();
    }

    private Vector2 GetShadowOffset()
    {
        // The offset is 3 scaled pixels, except 2.5 in Tablet mode.
        if(IceCore.Resolution.TinyMode)
            return new Vector2(0, 3) * IceCore.Resolution.Scale;
        if (IceCore.Resolution.TabletMode)
            return new Vector2(0, 2.5f) * IceCore.Resolution.Scale;
        else
        return new Vector2(0, 3) * IceCore.Resolution.Scale;
    }

    public override void Exit()
    {
        UIPrefabProvider.instance.DestroyItem(unityTextItem.gameObject);
        UIPrefabProvider.instance.DestroyItem(unityTextItemShadow.gameObject);
    }
}
