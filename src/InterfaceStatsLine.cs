/*
 * Shows one stat as a label and colored value using two Unity Text items, a main one and a fainter
 * copy set lower as a shadow. Initialize creates and positions both for the current resolution
 * mode; Start activates them and tweens transparency from 0 to 1, and each Update rebuilds their
 * rich text and alpha from Value, Text and transparency. Stop hides the items and Exit destroys
 * them.
 */
using System;
using UnityEngine;
using BlueTween;
using UnityEngine.UI;
using Ice;

public class InterfaceStatsLine : ScreenElement
{
    public Vector2 Position;
    public string Value;
    public string Text;
    /// <summary>
    /// StatLineX is read only by the tiny and tablet layouts and StatLineY only by the normal
    /// layout; both are measured top-down.
    /// </summary>
    public float StatLineX;
    public float StatLineY;
    float transparency;
    bool ready;

    private UnityEngine.UI.Text unityTextItem;
    private UnityEngine.UI.Text unityTextItemShadow;


    public InterfaceStatsLine()
    {

    }

    #region ScreenElement
    public override void Initialize()
    {
        InitUnity();
        base.Initialize();
    }

    private void InitUnity()
    {
        unityTextItem = UIPrefabProvider.instance.CreateNewTextItem();
        unityTextItem.text = this.Text;
        unityTextItem.color = XnaColors.WhiteSmoke;
        unityTextItem.supportRichText = true;

        unityTextItemShadow = UIPrefabProvider.instance.CreateNewTextItem();
        unityTextItemShadow.text = this.Text;
        unityTextItemShadow.color = XnaColors.WhiteSmoke;
        unityTextItemShadow.supportRichText = true;

        if (IceCore.Resolution.TinyMode) {
            InitUnityTiny();
        } else if (IceCore.Resolution.TabletMode) {
            InitUnityTablet();
        } else {
            InitUnityNormal();
        }            
    }

    private void InitUnityNormal()
    {
        unityTextItem.fontSize = 50;
        unityTextItemShadow.fontSize = 50;

        // Every normal-mode line sits at 0.81 of the width, so StatLineY alone separates them; y
        // is flipped to Unity's bottom-up coordinates and the shadow is placed 2.5 scaled units
        // lower.
        Vector2 finalPos = new Vector2(IceCore.Resolution.Width * 0.81f, this.StatLineY);
        finalPos.y = IceCore.Resolution.Size.y - finalPos.y;

        unityTextItem.rectTransform.position = finalPos;
        unityTextItemShadow.rectTransform.position = finalPos - new Vector2(0, 2.5f) * IceCore.Resolution.Scale;
    }

    private void InitUnityTablet()
    {
        unityTextItem.fontSize = 40;
        unityTextItemShadow.fontSize = 40;

        Vector2 finalPos = new Vector2(this.StatLineX, IceCore.Resolution.Height * 0.07f);
        // Flip from top-down to bottom-up: with Height and Size.y both 720, 0.07 of the height is
        // 50.4 and the text lands at y 669.6.
        finalPos.y = IceCore.Resolution.Size.y - finalPos.y;

        unityTextItem.rectTransform.position = finalPos;
        unityTextItemShadow.rectTransform.position =  finalPos - new Vector2(0, 2.5f) * IceCore.Resolution.Scale;
    }

    private void InitUnityTiny()
    {
        unityTextItem.fontSize = 60;
        unityTextItemShadow.fontSize = 60;

        Vector2 finalPos = new Vector2(this.StatLineX, IceCore.Resolution.Height * 0.1f);
        finalPos.y = IceCore.Resolution.Size.y - finalPos.y;

        unityTextItem.rectTransform.position = finalPos ;
        unityTextItemShadow.rectTransform.position = finalPos - new Vector2(0, 3) * IceCore.Resolution.Scale;
    }

    public override void Start()
    {
        unityTextItem.gameObject.SetActive(true);
        unityTextItemShadow.gameObject.SetActive(true);

        transparency = 0;
        ready = false;
        UpdateUnity();
        var tween = IceCore.TweenManager.CreateTween();
        // Fades in over a random 0.2 to 0.4 seconds, so lines started together finish at different
        // times; ready turns true once the fade completes.
        tween.To((value) => transparency = value, 0, 1, TimeSpan.FromSeconds(IceCore.Random.NextFloat(0.2f, 0.4f)), LinearEase.Instance);
        tween.Call(() => ready = true);
        tween.Start();
        base.Start();
    }

    public override void Stop()
    {
        unityTextItem.gameObject.SetActive(false);
        unityTextItemShadow.gameObject.SetActive(false);
    }

    public override void Exit()
    {
        UIPrefabProvider.instance.DestroyItem(unityTextItem.gameObject);
        UIPrefabProvider.instance.DestroyItem(unityTextItemShadow.gameObject);
    }

    public override void Update(float dt)
    {
        UpdateUnity();
    }

    private void UpdateUnity()
    {
        unityTextItem.text = this.GetFormattedText(false);
        unityTextItemShadow.text = this.GetFormattedText(true);

        var color = XnaColors.WhiteSmoke;
        color.a = transparency;
        unityTextItem.color = color;

        // The shadow's vertex alpha is 0.4 of the main item's, matching the 0.4 factor in its
        // color tag.
        color.a = color.a * 0.4f;
        unityTextItemShadow.color = color;
    }

    /// <summary>
    /// Only Value is wrapped in a color tag made of ffa500 plus an alpha byte; tiny and tablet read
    /// like "ATTACK: 5", and normal puts the value first, as "5 :ATTACK".
    /// </summary>
    private string GetFormattedText(bool shadowy)
    {
        string colorHex;
        if (shadowy) {
            colorHex = "ffa500" + FloatToTransparencyHex(transparency * 0.4f);
        } else {
            colorHex = "ffa500" + FloatToTransparencyHex(transparency);
        }

        if (IceCore.Resolution.TinyMode || IceCore.Resolution.TabletMode)
        {
            return string.Format("{0} <color=#{2}>{1}</color>", this.Text, this.Value, colorHex);
        }
        
        return string.Format("<color=#{2}>{0}</color> {1}", this.Value, this.Text, colorHex);                        
    }

    private string FloatToTransparencyHex(float val)
    {
        // Rounds up to an integer and writes two uppercase hex digits: 1 gives FF, 0.5 gives 127.5
        // rounded up to 128, written 80, and 0 gives 00.
        return ((int)Math.Ceiling(val * 255)).ToString("X2");
    }

    #endregion

}
