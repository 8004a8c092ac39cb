/*
 * Shows a line of text with a fainter copy behind it as a drop shadow, both taken from the prefab
 * provider. Initialize creates them; Start activates them and applies the fields; each Update
 * copies Text, Color and Transparency onto them; Stop hides them and Exit destroys them.
 */
using Color = UnityEngine.Color;
using UnityEngine;
using UnityEngine.UI;
using Ice;

class InterfaceInfoText : ScreenElement
{
    public Vector2 Position = new Vector2();
    public Color Color = new Color();
    public string Text;
    public float Size = 0;
    public float Transparency = 0;

    private Text unityTextItem;
    private Text unityTextItemShadow;

    public InterfaceInfoText()
    {

    }

    public override void Initialize()
    {
        InitUnity();
        base.Initialize();
    }

    private void InitUnity()
    {
        // Position is given from the top of the screen and flipped to Unity's bottom-up y: with
        // height 1080, y 100 becomes 980. The field itself changes, so it holds the flipped value
        // afterwards.
        Position.y = IceCore.Resolution.Size.y - Position.y;

        unityTextItem = UIPrefabProvider.instance.CreateNewTextItem();
        unityTextItem.text = Text;
        unityTextItem.color = Color;
        unityTextItem.fontSize = (int)Size;
        // The main text is placed only here; a later change to Position moves only the shadow,
        // which UpdateUnity repositions every frame.
        unityTextItem.rectTransform.position = Position;

        unityTextItemShadow = UIPrefabProvider.instance.CreateNewTextItem();
        unityTextItemShadow.text = Text;
        // Both start at full colour; the first UpdateUnity, run from Start, applies Transparency
        // and the shadow's reduced alpha.
        unityTextItemShadow.color = Color;
        unityTextItemShadow.fontSize = (int)Size;
        unityTextItemShadow.rectTransform.position = Position;
        
    }

    public override void Start()
    {
        unityTextItem.gameObject.SetActive(true);
        unityTextItemShadow.gameObject.SetActive(true);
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
        UpdateUnity();
    }

    private void UpdateUnity()
    {
        unityTextItem.text = Text;
        unityTextItemShadow.text = Text;

        var color = Color;
        color.a = Transparency;
        unityTextItem.color = color;
        // Shadow alpha is 40 percent of the text's: Transparency 1 gives 0.4.
        color.a = color.a * 0.4f;
        unityTextItemShadow.color = color;
        unityTextItemShadow.rectTransform.position = Position - GetShadowOffset();
    }

    private Vector2 GetShadowOffset()
    {
        // A fixed drop of 2.5 pixels times the resolution scale, independent of font size.
        return new Vector2(0, 2.5f) * IceCore.Resolution.Scale;
    }

    public override void Exit()
    {
        UIPrefabProvider.instance.DestroyItem(unityTextItem.gameObject);
        UIPrefabProvider.instance.DestroyItem(unityTextItemShadow.gameObject);
    }
}
