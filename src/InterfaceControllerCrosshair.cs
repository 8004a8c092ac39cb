/*
 * Builds a cross of small tunnel sprites centred on the screen, one row on the horizontal axis and
 * one column on the vertical axis, tinted with the player team's colour and fading toward the
 * edges. Initialize creates and places all images once. Update then only shows or hides them when
 * the public Visible flag differs from the state last applied. Stop hides them; Exit destroys them
 * and empties the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ice;

class InterfaceControllerCrosshair : ScreenElement
{
    /// <summary>
    /// Requested visibility; Update compares it with isVisible, the state actually applied, so
    /// SetActive runs only when the two differ.
    /// </summary>
    public bool Visible = false;

    /// <summary>
    /// Maps a sprite's distance from the centre, as a fraction of the arm's sprite count, to its
    /// alpha; built once in the static constructor.
    /// </summary>
    private static Curve controllerCrosshairTransparencyCurve;
    private bool isVisible = false;

    private class TunnelItem
    {
        public Image image;
        public float baseTransparency = 0;
        public TunnelItem()
        {

        }
    }

    List<TunnelItem> listOfAll = new List<TunnelItem>();

    public InterfaceControllerCrosshair()
    {
        
    }

    public override void Initialize()
    {
        float unsizedSize = 20;
        float tunnelDist = 40 * IceCore.Resolution.Scale;

        // Example: width 1920 at scale 1 gives 960 / 40 = 24, plus 1, so 25 sprites on each side
        // and 50 across. Index 0 is skipped, which leaves the centre open.
        int numWidth = (int)(IceCore.Resolution.Width / 2 / tunnelDist) + 1;
        int numHeight = (int)(IceCore.Resolution.Height / 2 / tunnelDist) + 1;

        // Color is a struct, so rgba is a local copy whose alpha is overwritten for each sprite
        // without changing the team colour.
        Color rgba = IceCore.Game.PlayerTeam.Color;

        for (var i = -numWidth; i <= numWidth; i++)
        {
            if (i == 0)
            {
                continue;
            }

            var x = IceCore.Resolution.Size.x / 2 + tunnelDist * i;
            var y = IceCore.Resolution.Size.y / 2;
            // The fraction runs from 1/numWidth next to the centre up to exactly 1 for the
            // outermost sprite.
            var transparency = controllerCrosshairTransparencyCurve.Evaluate(Math.Abs((float)i / (numWidth)));

            TunnelItem item = new TunnelItem();
            item.image = UIPrefabProvider.instance.CreateNewImageItem();
            item.image.sprite = SpriteImageProvider.instance.Tunnel;
            // Horizontal-arm sprites are turned 90 degrees; the vertical arm uses the sprite
            // unrotated.
            item.image.rectTransform.localEulerAngles = new Vector3(0, 0, 90);
            item.image.rectTransform.position = new Vector3(x, y);
            item.image.rectTransform.sizeDelta = new Vector2(unsizedSize, unsizedSize);
            rgba.a = transparency;
            item.image.color = rgba;
            item.baseTransparency = transparency;

            SetAspectRatioFitter(item.image, SizeMeasurment.Vertical);

            listOfAll.Add(item);
        }

        for (var i = -numHeight; i <= numHeight; i++)
        {
            if (i == 0)
            {
                continue;
            }

            var x = IceCore.Resolution.Size.x / 2;
            var y = IceCore.Resolution.Size.y / 2 + tunnelDist * i;
            var transparency = controllerCrosshairTransparencyCurve.Evaluate(Math.Abs((float)i / (numHeight)));

            TunnelItem item = new TunnelItem();
            item.image = UIPrefabProvider.instance.CreateNewImageItem();
            item.image.sprite = SpriteImageProvider.instance.Tunnel;
            item.image.rectTransform.position = new Vector3(x, y);
            item.image.rectTransform.sizeDelta = new Vector2(unsizedSize, unsizedSize);

            rgba.a = transparency;
            item.image.color = rgba;
            item.baseTransparency = transparency;


            SetAspectRatioFitter(item.image, SizeMeasurment.Vertical);

            listOfAll.Add(item);
        }

        base.Initialize();
    }

    private void SetAspectRatioFitter(MonoBehaviour obj, SizeMeasurment measurment)
    {
        // Needs the object to carry both an AspectRatioFitter and an Image with a sprite. Example:
        // a sprite 2 units wide and 1 high gives ratio 2, so with width controlling height a
        // 20-wide image becomes 10 high.
        var aspectRatioFitter = obj.GetComponent<AspectRatioFitter>();
        var sprite = obj.GetComponent<Image>().sprite;

        // Get size of actual sprite
        Vector3 spriteSize = sprite.bounds.size;

        // Calculate aspect aspect ratio of sprite
        float spriteAspectRatio = spriteSize.x / spriteSize.y;

        // Set aspect ratio, and mode to width controls height
        aspectRatioFitter.aspectRatio = spriteAspectRatio;

        // Set height to auto size
        if (measurment == SizeMeasurment.Vertical)
        {
            aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
        }
        else
        {
            aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
        }
    }

    static InterfaceControllerCrosshair()
    {
        controllerCrosshairTransparencyCurve = new Curve();
        controllerCrosshairTransparencyCurve.PreLoop = CurveLoopType.Constant;
        controllerCrosshairTransparencyCurve.PostLoop = CurveLoopType.Constant;
        // Alpha is 0.6 at the centre, 0.4 at 0.3 of the way out, and 0 from 0.7 to the edge; the
        // Constant loop types hold the end values outside 0 to 1.
        controllerCrosshairTransparencyCurve.Keys.Add(new CurveKey(1, 0));
        controllerCrosshairTransparencyCurve.Keys.Add(new CurveKey(0.7f, 0));
        controllerCrosshairTransparencyCurve.Keys.Add(new CurveKey(0.3f, 0.4f));
        controllerCrosshairTransparencyCurve.Keys.Add(new CurveKey(0, 0.6f));
    }

    public override void Stop()
    {
        // Stop only deactivates the images; they stay in the list until Exit.
        HideAll();
    }

    private void HideAll()
    {
        isVisible = false;
        for (int i = 0; i < listOfAll.Count; i++)
        {
            listOfAll[i].image.gameObject.SetActive(false);
        }
    }

    private void ShowAll()
    {
        isVisible = true;
        for (int i = 0; i < listOfAll.Count; i++)
        {
            listOfAll[i].image.gameObject.SetActive(true);
        }
    }

    public override void Update(float dt)
    {



        // Hidden state is applied once on the change, then each frame returns early.
        if (!Visible)
        {
            if (isVisible == true)
            {
                HideAll();
            }
            return;
        }

        if(isVisible == false)
        {
            ShowAll();
        }

    }

    public override void Exit()
    {
        // Resetting isVisible means a later Update with Visible set will call ShowAll again, which
        // on the emptied list does nothing.
        isVisible = false;

        for(int i = 0; i < listOfAll.Count; i++)
        {
            UIPrefabProvider.instance.DestroyItem(listOfAll[i].image.gameObject);
        }
        listOfAll.Clear();
    }



}
