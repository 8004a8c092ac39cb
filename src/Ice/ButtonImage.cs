/*
 * A touchable image button drawn as two UI Image items: a main image and a faded shadow offset
 * below it. Initialize flips Position into bottom-up coordinates and creates both images, so it
 * must run before LoadContent and Start, which use them. LoadContent assigns the sprite and aspect
 * settings. Start shows the images and runs a tween that fades transparency from 0 to 1 and then
 * marks the button ready. Each Update tests touches against a box around Position, raises Pressed
 * and Clicked only once ready, and drives a clickFluctuation value that UpdateUnity turns into
 * scale, color and shadow offset.
 */
namespace Ice
{
	using UnityEngine;
	using System;
	using UnityEngine.UI;
	
	public class ButtonImage : ScreenElement
	{		
		public Sprite Texture;
		public float Size;
		public Vector2 Position;
		public Color Color;
		public Color ColorHighlighted;
		public float Offset;
		public SizeMeasurment SizeMeasurment;
		/// <summary>
		/// Multiplies the half-size of the hit box in GetBoundingBox; 1 keeps the box the size of
		/// the image rect.
		/// </summary>
		public float BoundingScale = 1;
		public bool DisableShadow;
		/// <summary>
		/// When true, Update skips touch testing, so touches never raise Pressed or Clicked;
		/// ControllerClick and ControllerSideClick still work.
		/// </summary>
		public bool IgnoreTap;
		
		public event Action Clicked;
		public event Action<int> SideClicked;
		public event Action Pressed;
		
		public ButtonImage()
		{
			Offset = 6;
		}
		
		#region ButtonImage "Game"
		
		private Sprite texture;
		
		private bool highlighted;
		private float transparency;
		private float clickFluctuation;
		
		private bool ready;
		
		public override void Initialize()
		{
			// This overwrites any ColorHighlighted assigned before Initialize, so the color Lerp
			// in UpdateUnity ends at the base color and a press changes only scale and shadow.
			this.ColorHighlighted = this.Color;
			
			// InitUnity runs first because every later lifecycle method dereferences the two Image
			// fields it creates.
			this.InitUnity();
			
			base.Initialize();
		}
		
		public override void Start()
		{
			this.unityImageItem.gameObject.SetActive(true);
			// The shadow stays hidden when DisableShadow is set; Stop deactivates both images
			// either way.
			if (!this.DisableShadow)
				this.unityImageItemShadow.gameObject.SetActive(true);
			
			// These resets make each Start replay the fade-in and ignore input again until the
			// tween finishes.
			this.transparency = 0;
			this.clickFluctuation = 0;
			this.highlighted = false;
			
			this.ready = false;
			
			this.UpdateUnity();
			
			// The fade lasts a random 0.2 to 0.4 s, so buttons started together finish at
			// different times; ready is set by the Call step after the fade, and until then
			// touches highlight but fire nothing.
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
			this.unityImageItem.sprite = this.Texture;
			this.unityImageItemShadow.sprite = this.Texture;
			
			this.SetAspectRatioFitter(this.unityImageItem);
			this.SetAspectRatioFitter(this.unityImageItemShadow);
		}
		
		public override void Update(float dt)
		{
			// Kept to detect the frame where highlighting begins, which is the only frame the
			// sound plays.
			bool previouslyHighlighted = this.highlighted;
			
			this.highlighted = false;
			if (!this.IgnoreTap)
			{
				BoundingBox boundingBox = this.GetBoundingBox();
				
				foreach (TouchLocation touchLocation in IceCore.Input.TouchLocations)
				{
					// Each touch is treated as a circle of radius 10 times the resolution scale,
					// so a touch slightly outside the rect still counts; at scale 2 the margin is
					// 20 pixels.
					BoundingSphere s = new BoundingSphere(touchLocation.Position, 10f * IceCore.Resolution.Scale);
					if (!boundingBox.Intersects(s))
						continue;
					
					// IgnoreTap is reset for any overlapping touch, whatever its state.
					if (IceCore.Game != null)
						IceCore.Game.IgnoreTap = 0;
					
					if (touchLocation.State == TouchLocationState.Pressed || touchLocation.State == TouchLocationState.Moved)
						this.highlighted = true;
					
					if (touchLocation.State == TouchLocationState.Pressed && this.ready && this.Pressed != null)
						this.Pressed();
					
					// Clicked fires on release over the box, so a press that slides off before
					// lifting does not click.
					if (touchLocation.State == TouchLocationState.Released && this.ready && this.Clicked != null)
						this.Clicked();
				}
			}
			
			if (!previouslyHighlighted && this.highlighted)
				this.PlayButtonSound();
			
			// Held at 1 while touched, then decays 5 per second: at dt 0.05 it goes 1, 0.75, 0.5,
			// 0.25, 0, fully back after 0.2 s.
			if (this.highlighted)
				this.clickFluctuation = 1;
			else
				this.clickFluctuation -= dt * 5;
			if (this.clickFluctuation < 0)
				this.clickFluctuation = 0;
			
			// Set from the screen's controller selection after touch handling, so UpdateUnity sees
			// this frame's value.
			this.highlightMarker = this.ParentScreen.SelectedElement == this;
			this.UpdateUnity();
		}
		
		private void UpdateUnity()
		{
			// Scale runs from 1 at rest to 1.3 at full press; controller selection forces full
			// scale, while color still follows clickFluctuation.
			float scale = Mathf.Lerp(1, 1.3f, this.highlightMarker ? 1 : this.clickFluctuation);
			this.unityImageItem.rectTransform.localScale = new Vector3(scale, scale, 1);
			this.unityImageItemShadow.rectTransform.localScale = new Vector3(scale, scale, 1);
			Color color = Color.Lerp(this.Color, this.ColorHighlighted, this.clickFluctuation);
			color.a = this.transparency;
			this.unityImageItem.color = color;
			
			color.a *= 0.4f;
			this.unityImageItemShadow.color = color;
			
			this.unityImageItem.rectTransform.position = this.Position;
			// Position is reapplied every frame, so changing it after Start moves the button.
			this.unityImageItemShadow.rectTransform.position = this.Position - this.GetShadowOffset();
		}
		
		private Vector2 GetShadowOffset()
		{
			// For a 100-unit-tall image, depth is 1 at rest and 1.2 at full press, giving offsets
			// of (0, 6) and (0, 7.2) times the resolution scale.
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
		
		#region ButtonImage "Draw"
		
		public override void Draw()
		{
		}
		
		#endregion
		
		private BoundingBox GetBoundingBox()
		{
			// The half-size is multiplied by the canvas scale factor to match the pixel space of
			// Position and touches: a 100x100 rect at factor 2 gives a box of Position ± (100,
			// 100).
			float scaleFactor = MyCanvas.instance.unityCanvas.scaleFactor;
			
			Vector2 size = this.unityImageItem.rectTransform.rect.size / 2 * scaleFactor;
			return new BoundingBox(this.Position - size * this.BoundingScale, this.Position + size*this.BoundingScale);
		}
		
		public override void Exit()
		{
			// Only Clicked is cleared; Pressed and SideClicked subscribers remain.
			UIPrefabProvider.instance.DestroyItem(this.unityImageItem.gameObject);
			UIPrefabProvider.instance.DestroyItem(this.unityImageItemShadow.gameObject);
			
			this.Clicked = null;
		}
		
		public Vector2 GetScaledSize()
		{
			// Returns a fixed 50x50 before InitUnity has created the image.
			if (this.unityImageItem == null || this.unityImageItem.rectTransform == null)
			   return new Vector2(50, 50);
			
			return this.unityImageItem.rectTransform.rect.size;
		}
		
		#region ButtonImage "Unity"
		
		private Image unityImageItem;
		private Image unityImageItemShadow;
		
		private bool highlightMarker;
		
		void InitUnity()
		{
			// Position arrives measured from the top; flipping against screen height gives Unity's
			// bottom-up space, e.g. y 100 on a 1080 screen becomes 980. The field itself is
			// changed, so a second call flips it back.
			this.Position.y = IceCore.Resolution.Size.y - this.Position.y;
			
			this.unityImageItemShadow = UIPrefabProvider.instance.CreateNewImageItem();
			this.unityImageItem = UIPrefabProvider.instance.CreateNewImageItem();
			
			this.unityImageItem.color = this.Color;
			this.unityImageItem.rectTransform.position = this.Position;
			// Both sides start at Size; the AspectRatioFitter set in LoadContent then derives one
			// side from the other.
			this.unityImageItem.rectTransform.sizeDelta = new Vector2(this.Size, this.Size);
			
			this.unityImageItemShadow.color = this.Color;
			this.unityImageItemShadow.rectTransform.position = this.Position;
			this.unityImageItemShadow.rectTransform.sizeDelta = new Vector2(this.Size, this.Size);
		}
		
		private void SetAspectRatioFitter(MonoBehaviour obj)
		{			
			// Needs an AspectRatioFitter on the object and an Image with a sprite; a 200x100
			// sprite gives a ratio of 2.
			AspectRatioFitter aspectRatioFitter = obj.GetComponent<AspectRatioFitter>();
			
			Sprite sprite = obj.GetComponent<Image>().sprite;			
			Vector3 size = sprite.bounds.size;
			float ratio = size.x/size.y;
			
			aspectRatioFitter.aspectRatio = ratio;
			
			// Horizontal keeps the width and derives the height; any other value keeps the height.
			if (this.SizeMeasurment == SizeMeasurment.Horizontal)
				aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
			else
				aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
		}
		
		#endregion
		
		public void ControllerClick()
		{
			// Controller paths skip hit testing but still wait for the fade-in to finish.
			if (this.ready && this.Clicked != null)
				this.Clicked();
		}
		
		public void ControllerSideClick(int side)
		{
			if (this.ready && this.SideClicked != null)
				this.SideClicked(side);
		}
	}
}
