/*
 * Runs a text button built from two Unity UI Text items, a main one and a faded shadow, plus a
 * controller selection marker added to the parent screen. Initialize creates the items and the
 * marker, so it must run before Start, Update or Exit use them. Start shows the items and fades
 * them in with a tween, and clicks are accepted only after the tween ends. Each Update hit-tests
 * touches against the text bounds, sets the highlight and pulse state, raises Clicked on release,
 * and pushes position, scale and color to the Unity items and the marker.
 */
using System;

namespace Ice
{
    public class Button : ScreenElement
    {
        public string Font;
        public string Text;
        public float Size;
        private UnityEngine.Vector2 _position;
        public UnityEngine.Color Color;
        public UnityEngine.Color ColorHighlighted;
        public bool SingleHighlightMarkerSpace;

        private bool highlighted;
        private float transparency;
        private float clickFluctuation;
        private bool ready;
        private bool highlightMarker;

        private UnityEngine.UI.Text unityTextItem;
        private UnityEngine.UI.Text unityTextItemShadow;
        private InterfaceControllerSelection controllerMarker;

        public event Action Clicked;
        public event Action<int> SideClicked;

        /// <summary>
        /// The setter flips y against the resolution height, but the getter returns the stored
        /// value unchanged. Example: with a height of 1080, setting y=100 stores 980.
        /// ProperPosition stores the value without flipping.
        /// </summary>
        public UnityEngine.Vector2 Position
        {
            get
            {
                return _position;
            }
            set
            {
                value.y = IceCore.Resolution.Size.y - value.y;
               
                _position = value;
            }
        }

        public UnityEngine.Vector2 ProperPosition
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }

        public override void Initialize()
        {
            // The highlight color is reset to the base color here, so any value assigned before
            // Initialize is replaced.
            ColorHighlighted = Color;
            InitUnity();
			controllerMarker = new InterfaceControllerSelection();
			controllerMarker.Color = Color;
			// The marker is drawn at 55% of the button's font size.
			controllerMarker.Size = Size * 0.55f;
            ParentScreen.AddElement(controllerMarker);

            base.Initialize();
        }

        private void InitUnity()
        {
            unityTextItem = UIPrefabProvider.instance.CreateNewTextItem();
            unityTextItem.text = Text;
            unityTextItem.color = Color;
            unityTextItem.fontSize = (int)Size;
            unityTextItem.rectTransform.position = Position;

            unityTextItemShadow = UIPrefabProvider.instance.CreateNewTextItem();
            unityTextItemShadow.text = Text;
            unityTextItemShadow.color = Color;
            unityTextItemShadow.fontSize = (int)Size;
            unityTextItemShadow.rectTransform.position = Position;

        }

        public override void Start()
        {
            unityTextItem.gameObject.SetActive(true);
            unityTextItemShadow.gameObject.SetActive(true);
            transparency = 0.0f;
            clickFluctuation = 0.0f;
            highlighted = false;
            // Clicks stay blocked until the fade-in tween, lasting a random 0.2 to 0.4 seconds,
            // calls back and sets ready.
            ready = false;

            UpdateUnity();
            var appearTween = IceCore.TweenManager.CreateTween();
            appearTween.To(value => { transparency = value; },
                0, 1, TimeSpan.FromSeconds(IceCore.Random.NextFloat(0.2f, 0.4f)), BlueTween.LinearEase.Instance);
            appearTween.Call(() => { ready = true; });
            appearTween.Start();

            base.Start();
        }

        public override void Stop()
        {
            unityTextItem.gameObject.SetActive(false);
            unityTextItemShadow.gameObject.SetActive(false);
        }

        public override void LoadContent()
        {
        }

        public override void Update(float dt)
        {
            var previouslyHighlighted = highlighted;
            // The highlight is rebuilt from scratch each frame from the touches currently over the
            // button.
            highlighted = false;
            var boundingBox = GetBoundingBox();

            foreach (TouchLocation touchLocation in IceCore.Input.TouchLocations)
            {
                // Each touch counts as a sphere of radius 10 scaled by resolution, so near-miss
                // touches still hit.
                var s = new BoundingSphere(touchLocation.Position, 10f * IceCore.Resolution.Scale);
                if (!boundingBox.Intersects(s))
                    continue;

                if (IceCore.Game != null)
                    IceCore.Game.IgnoreTap = 0;

                if (touchLocation.State == TouchLocationState.Pressed || touchLocation.State == TouchLocationState.Moved)
                    highlighted = true;

                // Clicked fires on release only, and only once the fade-in has finished.
                if (touchLocation.State == TouchLocationState.Released && ready && Clicked != null)
                    Clicked();
            }

            // The sound plays only on the frame the button becomes highlighted, not every frame it
            // is held.
            if (!previouslyHighlighted && highlighted)
                PlayButtonSound();

            // The pulse is 1 while held and decays at 5 per second, so it returns to 0 about 0.2
            // seconds after release.
            if (highlighted)
                clickFluctuation = 1;
            else
                clickFluctuation -= dt * 5;
            if (clickFluctuation < 0)
                clickFluctuation = 0;

            highlightMarker = ParentScreen.SelectedElement == this;
            UpdateUnity();
        }

        private void UpdateUnity()
        {
            var text = Text;
            if (unityTextItem.text != text)
            {
                unityTextItem.text = text;
                unityTextItemShadow.text = text;
            }

            // The pulse drives the scale from 1 to 1.2; a pulse of 0.5 gives 1.1.
            var scale = UnityEngine.Mathf.Lerp(1f, 1.2f, clickFluctuation);
            unityTextItem.rectTransform.localScale = new UnityEngine.Vector3(scale, scale, 1);
            unityTextItemShadow.rectTransform.localScale = new UnityEngine.Vector3(scale, scale, 1);

            var col = UnityEngine.Color.Lerp(Color, ColorHighlighted, clickFluctuation);
            // The shadow uses the same blended color at 40% of the main item's alpha.
            col.a = transparency; unityTextItem.color = col; col.a = col.a * 0.4f;
            unityTextItemShadow.color = col;

            unityTextItem.transform.position = Position;
            unityTextItemShadow.rectTransform.position = Position - GetShadowOffset();
			controllerMarker.Position = Position;
			controllerMarker.Color = Color;
			controllerMarker.Scale = scale;
			controllerMarker.Transparency = transparency;
			controllerMarker.Visible = highlightMarker;
			controllerMarker.Width = unityTextItem.rectTransform.rect.width;
		}

        private UnityEngine.Vector2 GetShadowOffset()
        {
            var scale = UnityEngine.Mathf.Lerp(1f, 1.2f, clickFluctuation);
            var size = unityTextItem.rectTransform.rect.size;
            // The shadow offset grows with text height and scale. Example: a height of 50 at scale
            // 1 and a resolution scale of 1 gives depth 0.5 and an offset of (0, 3), which is
            // subtracted to place the shadow lower.
            var depth = size.y * scale / 100;

            return new UnityEngine.Vector2(0, 6) * IceCore.Resolution.Scale * depth;
        }

        private void PlayButtonSound()
        {
            if (!IceCore.SaveManager.MuteSound)
            {
                IceCore.Assets.ButtonSound2.Play();
            }
        }

        private float GetFontScale(string text)
        {
            return 1;
        }

        public override void Draw()
        {
        }

        private BoundingBox GetBoundingBox()
        {
            var scaleFactor = MyCanvas.instance.unityCanvas.scaleFactor;
            // The box is centered on Position with half the text rect in each direction, converted
            // by the canvas scale factor.
            var min = Position - unityTextItem.rectTransform.rect.size / 2 * scaleFactor;
            var max = Position + unityTextItem.rectTransform.rect.size / 2 * scaleFactor;
            return new BoundingBox(min, max);
        }


        public override void Exit()
        {
            UIPrefabProvider.instance.DestroyItem(unityTextItem.gameObject);
            UIPrefabProvider.instance.DestroyItem(unityTextItemShadow.gameObject);
            // Clearing the handlers stops any subscriber from being invoked after the button
            // exits.
            Clicked = null;
        }

        /// <summary>
        /// Controller activation skips hit-testing but keeps the same fade-in gate as touch clicks.
        /// </summary>
        public void ControllerClick()
        {
            if (ready && Clicked != null)
                Clicked();
        }

        public void ControllerSideClick(int side)
        {
            if (ready && SideClicked != null)
                SideClicked(side);
        }
    }
}
