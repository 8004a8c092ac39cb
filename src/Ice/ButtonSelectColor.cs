/*
 * A row of color swatches with one selected at a time. ButtonSelectColorContainer holds the
 * ButtonSelectColor items added through AddColor, forwards each lifecycle call to them, and
 * updates Selected from taps (items call OnColorClicked) and from controller side clicks. Each
 * ButtonSelectColor draws a square sprite with a shadow, fades in like other buttons, and stays
 * enlarged while it is the container's Selected. The container also adds an
 * InterfaceControllerSelection marker to the parent screen, visible only while the container is
 * the screen's selected element. AddColor must be called before Initialize, which reads the first
 * element.
 */
namespace Ice
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using UnityEngine.UI;
	
	public class ButtonSelectColorContainer : ScreenElement
	{
		/// <summary>
		/// Items read Selected to decide their own enlargement; selectedId is kept beside it as an
		/// index.
		/// </summary>
		public ButtonSelectColor Selected;
		private int selectedId;
		private bool highlightMarker;
		
		private InterfaceControllerSelection controllerMarker;
		
		private List<ButtonSelectColor> elements = new List<ButtonSelectColor>();
		
		public ButtonSelectColorContainer()
		{
		}
		
		public override void Initialize()
		{
			this.controllerMarker = new InterfaceControllerSelection();
			this.controllerMarker.Color = XnaColors.WhiteSmoke;
			// At least one color must be added first: with an empty list elements[0] throws
			// ArgumentOutOfRangeException.
			this.controllerMarker.Size = this.elements[0].Size * 0.7f;
			this.controllerMarker.Width = IceCore.Resolution.Width * 0.6f / IceCore.Resolution.Scale;
			// The marker Y is flipped from the first element's Position while it is still
			// top-based, because the items' Initialize, which flips it, runs later in this method.
			this.controllerMarker.Position = new Vector2(IceCore.Resolution.Width * 0.5f, IceCore.Resolution.Height - this.elements[0].Position.y);
			
			// The marker is added to the screen as its own element; the container only sets its
			// Visible, Transparency and Scale each Update.
			this.ParentScreen.AddElement(controllerMarker);
			this.Selected = this.elements[0];
			
			foreach (ButtonSelectColor color in this.elements)
				color.Initialize();
		}
		
		public override void Start()
		{
			foreach (ButtonSelectColor color in this.elements)
				color.Start();
		}
		
		public override void Stop()
		{
			foreach (ButtonSelectColor color in this.elements)
				color.Stop();
		}
		
		public override void LoadContent()
		{
			foreach (ButtonSelectColor color in this.elements)
				color.LoadContent();
		}
		
		public override void Update(float dt)
		{
			foreach (ButtonSelectColor color in this.elements)
				color.Update(dt);
			
			this.highlightMarker = this.ParentScreen.SelectedElement == this;
			this.controllerMarker.Visible = this.highlightMarker;
			// The marker fades in together with the first swatch.
			this.controllerMarker.Transparency = this.elements[0].transparency;
			this.controllerMarker.Scale = 1;
		}
		
		public void ControllerSideClick(int side)
		{
			// IndexOf gives the current position; adding side and wrapping by the element count
			// with MyMathHelper.Mod steps the selection through the list.
			this.selectedId = MyMathHelper.Mod(this.elements.IndexOf(this.Selected) + side, this.elements.Count);
			this.Selected = this.elements[this.selectedId];
		}

		public override void Draw()
		{
		}
		
		public override void Exit()
		{
			foreach (ButtonSelectColor color in this.elements)
				color.Exit();
		}
		
		/// <summary>
		/// Called by an item on a tap; a color not in the list leaves selectedId at -1.
		/// </summary>
		public void OnColorClicked(ButtonSelectColor color)
		{
			this.Selected = color;
			this.selectedId = this.elements.IndexOf(color);
		}
		
		/// <summary>
		/// The order of AddColor calls sets the side-click order and which item is the reference
		/// for the marker.
		/// </summary>
		public void AddColor(ButtonSelectColor color)
		{
			elements.Add(color);
		}
	}
	
	public class ButtonSelectColor : ScreenElement
	{
		public ButtonSelectColorContainer Container;
		public float Size;
		public Vector2 Position;
		
		public Color Color;
		public Color ColorHighlighted;
		
		public float Offset;
		
		#region ButtonSelectColor "Game"
		
		private Sprite texture;
		
		private bool highlighted;
		/// <summary>
		/// Public so the container can copy it to the marker's transparency.
		/// </summary>
		public float transparency;
		private float clickFluctuation;
		
		private bool ready;
		
		public override void Initialize()
		{
			this.ColorHighlighted = this.Color;
			this.Offset = IceCore.Resolution.TinyMode ? 7 : 4;
			
			this.InitializeUnity();
			
			base.Initialize();
		}
		
		public override void Start()
		{
			this.unityImageItem.gameObject.SetActive(true);
			// Unlike ButtonImage, the shadow is always shown.
			this.unityImageItemShadow.gameObject.SetActive(true);
			
			this.transparency = 0;
			this.clickFluctuation = 0;
			this.highlighted = false;
			
			this.ready = false;
			
			this.UpdateUnity();
			
			BlueTween.Tween tween = IceCore.TweenManager.CreateTween();
			tween.To(delegate(float value){
				this.transparency = value;
			}, 0, 1, TimeSpan.FromSeconds(IceCore.Random.NextFloat(0.2f, 0.4f)), BlueTween.LinearEase.Instance);
			tween.Call(delegate(){
				this.ready = true;
			});
			tween.Start();
			
			base.Start();
		}
		
		public override void Stop()
		{
			this.unityImageItem.gameObject.SetActive(false);
			this.unityImageItemShadow.gameObject.SetActive(false);
		}
		public override void LoadContent()
		{
			this.unityImageItem.sprite = this.texture;
			this.unityImageItemShadow.sprite = this.texture;
			
			this.SetAspectRatioFitter(this.unityImageItem);
			this.SetAspectRatioFitter(this.unityImageItemShadow);
		}
		
		public override void Update(float dt)
		{
			bool previouslyHighlighted = this.highlighted;
			
			this.highlighted = false;
			// Touches here only highlight, and with a radius of 1 times the scale they are close
			// to a point test; selection comes from Tap gestures below.
			BoundingBox boundingBox = this.GetBoundingBox();
			
			
			foreach (TouchLocation touchLocation in IceCore.Input.TouchLocations)
			{
				if (touchLocation.State == TouchLocationState.Pressed || touchLocation.State == TouchLocationState.Moved)
				{
					
					BoundingSphere s = new BoundingSphere(touchLocation.Position, 1f * IceCore.Resolution.Scale);
					if (boundingBox.Intersects(s))
					{
						this.highlighted = true;
					}
				}
			}
			
			foreach (GestureSample gestureSample in IceCore.Input.Gestures)
			{
				if (gestureSample.GestureType == GestureType.Tap)
				{
					BoundingSphere s = new BoundingSphere(gestureSample.Position, 1f * IceCore.Resolution.Scale);
					
					// Taps count only after the fade-in sets ready.
					if (this.ready && boundingBox.Intersects(s))
					{
						// Selection is handed to the container; the enlargement follows on this
						// same frame through the Selected check below.
						this.Container.OnColorClicked(this);
					}
				}
			}
			
			if (!previouslyHighlighted && this.highlighted)
				this.PlayButtonSound();
			
			// The selected swatch is held at 1, so it stays at 1.3 scale; the others shrink back
			// within 0.2 s.
			if (this.highlighted || this.Container.Selected == this)
				this.clickFluctuation = 1;
			else
				this.clickFluctuation -= dt * 5;
			if (this.clickFluctuation < 0)
				this.clickFluctuation = 0;
				
			this.UpdateUnity();
		}
		
		private void UpdateUnity()
		{
			float scale = Mathf.Lerp(1, 1.3f, this.clickFluctuation);
			this.unityImageItem.rectTransform.localScale = new Vector3(scale, scale, 1);
			this.unityImageItemShadow.rectTransform.localScale = new Vector3(scale, scale, 1);
			Color color = Color.Lerp(this.Color, this.ColorHighlighted, this.clickFluctuation);
			color.a = this.transparency;
			this.unityImageItem.color = color;
			
			color.a *= 0.4f;
			this.unityImageItemShadow.color = color;
			
			// The main image is not repositioned each frame; only the shadow follows Position.
			this.unityImageItemShadow.rectTransform.position = this.Position - this.GetShadowOffset();
		}
		
		private Vector2 GetShadowOffset()
		{
			float scale = Mathf.Lerp(1, 1.2f, this.clickFluctuation);
			Vector2 size = this.unityImageItem.rectTransform.rect.size;
			float depth = size.y * (scale) / 100.0f;
			return new Vector2(0, 6) * IceCore.Resolution.Scale * depth;
		}
		
		private void PlayButtonSound()
		{
			if (!IceCore.SaveManager.MuteSound)
				IceCore.Assets.ButtonSound2.Play();
		}
		
		private float GetScale()
		{
			return 1f;
		}
		
		#endregion
		
		#region ButtonSelectColor "Draw"
		
		public override void Draw()
		{
		}
		
		#endregion
		
		private BoundingBox GetBoundingBox()
		{
			float scaleFactor = MyCanvas.instance.unityCanvas.scaleFactor;
			
			Vector2 size = this.unityImageItem.rectTransform.rect.size / 2 * scaleFactor;
			// No BoundingScale factor here: the box matches the image rect exactly.
			return new BoundingBox(this.Position - size, this.Position + size);
		}
		
		public override void Exit()
		{
			UIPrefabProvider.instance.DestroyItem(this.unityImageItem.gameObject);
			UIPrefabProvider.instance.DestroyItem(this.unityImageItemShadow.gameObject);
		}
		
		#region ButtonSelectColor "Unity"
		
		private Image unityImageItem;
		private Image unityImageItemShadow;
		
		void InitializeUnity()
		{
			// The texture is fixed to StationSquare; LoadContent applies it to both images.
			this.texture = SpriteImageProvider.instance.StationSquare;
			
			this.Position.y = IceCore.Resolution.Size.y - this.Position.y;
			
			this.unityImageItem = UIPrefabProvider.instance.CreateNewImageItem();
			this.unityImageItem.color = this.Color;
			this.unityImageItem.rectTransform.position = this.Position;
			this.unityImageItem.rectTransform.sizeDelta = new Vector2(this.Size, this.Size);
			
			this.unityImageItemShadow = UIPrefabProvider.instance.CreateNewImageItem();
			this.unityImageItemShadow.color = this.Color;
			this.unityImageItemShadow.rectTransform.position = this.Position;
			this.unityImageItemShadow.rectTransform.sizeDelta = new Vector2(this.Size, this.Size);
		}
		
		private void SetAspectRatioFitter(MonoBehaviour obj)
		{			
			AspectRatioFitter aspectRatioFitter = obj.GetComponent<AspectRatioFitter>();
			
			// Always horizontal, so Size sets the width and the sprite ratio sets the height.
			SizeMeasurment sizeMeasurment = SizeMeasurment.Horizontal;
			
			Sprite sprite = obj.GetComponent<Image>().sprite;			
			Vector3 size = sprite.bounds.size;
			float ratio = size.x/size.y;
			
			aspectRatioFitter.aspectRatio = ratio;
			
			if (sizeMeasurment == SizeMeasurment.Horizontal)
				aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
			else
				aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
		}
		#endregion
	}
}
