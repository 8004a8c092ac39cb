/*
 * A plus-sign button that fades in and out with its Active flag and raises Clicked when a touch is
 * released over it. Initialize flips Position into bottom-up coordinates and creates four Image
 * items: the plus icon, its shadow, and a rotated arrow label with its own shadow. Update moves
 * transparency toward 1 or 0 from Active, tests touches only while active, and passes the
 * resulting highlight to UpdateUnity, which scales and colors the images. The arrow label is shown
 * only while a controller is connected and not disabled in the save settings.
 */
namespace Ice
{
	using UnityEngine;
	using UnityEngine.UI;
	
	public class ButtonUpgradeSkill : ScreenElement
	{
		public event System.Action Clicked;
		
		/// <summary>
		/// Active controls both visibility and input: clearing it stops clicks at once and fades
		/// the button out over 0.2 s.
		/// </summary>
		public bool Active;
		
		#region ButtonUpgradeSkill "Game"

		private Sprite texture;

		private bool highlighted;
		public Vector2 Position;
		private float transparency;
		private float clickFluctuation;
		public float Size;
		
		public Color Color;
		/// <summary>
		/// Not overwritten in Initialize, unlike ButtonImage, so a press lerps toward the color set
		/// by the caller.
		/// </summary>
		public Color ColorHighlighted;
		
		private bool ready;
		
		/// <summary>
		/// Rotates the arrow by 90 degrees per unit about the z axis, e.g. 2 turns it 180 degrees.
		/// </summary>
		public int ControllerLabel; 
		
		public override void Initialize()
		{
			// InitUnity reads Position, Size, Color and ControllerLabel, so these must be set
			// before Initialize.
			this.InitUnity();
			
			base.Initialize();
		}

		public override void Start()
		{
			this.unityImageItem.gameObject.SetActive(true);
			this.unityImageItemShadow.gameObject.SetActive(true);
			
			// Transparency is reset to 0 and Update raises it again only while Active, so each
			// Start fades the button back in.
			this.transparency = 0;
			this.clickFluctuation = 0;
			this.highlighted = false;
			
			this.ready = false;
			
			this.UpdateUnity();
			
			this.ready = true;
			
			base.Start();
		}
		
		public override void Stop()
		{
			this.unityImageItem.gameObject.SetActive(false);
			this.unityImageItemShadow.gameObject.SetActive(false);
			this.controllerLabel.gameObject.SetActive(false);
			this.controllerLabelShadow.gameObject.SetActive(false);
		}
		
		public override void Exit()
		{
			UIPrefabProvider.instance.DestroyItem(this.unityImageItem.gameObject);
			UIPrefabProvider.instance.DestroyItem(this.unityImageItemShadow.gameObject);
			UIPrefabProvider.instance.DestroyItem(this.controllerLabel.gameObject);
			UIPrefabProvider.instance.DestroyItem(this.controllerLabelShadow.gameObject);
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
			if (this.Active)
			{
				// Fades in at 1/0.3 per second, full after 0.3 s: dt 0.1 adds about 0.333.
				this.transparency += dt * 1/0.3f;
				if (this.transparency > 1)
					this.transparency = 1;
			}
			else
			{
				this.transparency -= dt * 5;
				if (this.transparency < 0)
					this.transparency = 0;
			}
			
			bool previouslyHighlighted = this.highlighted;
			
			this.highlighted = false;
			// Touches are ignored while inactive, even during the fade-out.
			if (this.Active)
			{
				BoundingBox boundingBox = this.GetBoundingBox();
				
				
				foreach (TouchLocation touchLocation in IceCore.Input.TouchLocations)
				{
					if (touchLocation.State == TouchLocationState.Pressed || touchLocation.State == TouchLocationState.Moved)
					{
						
						BoundingSphere s = new BoundingSphere(touchLocation.Position, 10f * IceCore.Resolution.Scale);
						if (boundingBox.Intersects(s))
						{
							// IceCore.Game is dereferenced without a null check, so it must exist
							// whenever an active button is touched.
							IceCore.Game.IgnoreTap = 0;
							this.highlighted = true;
						}
					}
					
					// The press position is not checked, so sliding onto the button and lifting
					// there also clicks.
					if (touchLocation.State == TouchLocationState.Released)
					{
						BoundingSphere s = new BoundingSphere(touchLocation.Position, 10f * IceCore.Resolution.Scale);
						if (boundingBox.Intersects(s))
						{
							IceCore.Game.IgnoreTap = 0;
							if (this.Clicked != null)
								this.Clicked();
						}
					}
				}
			}
			
			if (this.Active && !previouslyHighlighted && this.highlighted)
				this.PlayButtonSound();
			
			if (this.highlighted && this.Active)
				this.clickFluctuation = 1;
			else
				this.clickFluctuation -= dt * 5;
			if (this.clickFluctuation < 0)
				this.clickFluctuation = 0;
				
			this.UpdateUnity();
		}
		
		Image controllerLabel;
		Image controllerLabelShadow;
		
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
			
			// Only the shadow follows Position each frame; the icon keeps the position set in
			// InitUnity.
			this.unityImageItemShadow.rectTransform.position = this.Position - this.GetShadowOffset();
			
			
			
			// Checked every frame, so connecting a controller shows the arrow without restarting
			// the screen.
			if (IceCore.ControllerInput.HasConnectedController && !IceCore.SaveManager.DisableController)
			{
				this.controllerLabel.gameObject.SetActive(true);
				this.controllerLabelShadow.gameObject.SetActive(true);
				
				this.UpdateControllerLabel();
			}
			else
			{
				this.controllerLabel.gameObject.SetActive(false);
				this.controllerLabelShadow.gameObject.SetActive(false);
			}
			
		}
		
		private void UpdateControllerLabel()
		{					
			Color color = XnaColors.WhiteSmoke;
			color.a = this.transparency;
			this.controllerLabel.color = color;
			
			color.a *= 0.4f;
			this.controllerLabelShadow.color = color;
			
			// The label is offset from Position by a part of the image size times the resolution
			// scale; its shadow sits a further 6 × 0.75 = 4.5 units times the scale lower.
			this.controllerLabel.rectTransform.position = this.Position - this.GetScaledSize().Part(0.45f, 0.83f) * IceCore.Resolution.Scale;
			
			float d = 0.75f;
			this.controllerLabelShadow.rectTransform.position = this.Position - this.GetScaledSize().Part(0.45f, 0.83f) * IceCore.Resolution.Scale - new Vector2(0, 6) * d * IceCore.Resolution.Scale;
		}
		
		private Vector2 GetShadowOffset()
		{
			
			// A fixed offset, unlike the other buttons whose shadow depth grows with image height
			// and press.
			return new Vector2(0, 6) * IceCore.Resolution.Scale;
		}
		
		private void PlayButtonSound()
		{
			if (!IceCore.SaveManager.MuteSound)
				IceCore.Assets.ButtonSound2.Play();
		}
		
		#endregion
		
		#region ButtonUpgradeSkill "Draw"
		
		public override void Draw()
		{
		}
		
		private void DrawControllerLabel()
		{
		}
		
		#endregion
		
		private float GetScale()
		{
			return 1f;
		}
		
		private BoundingBox GetBoundingBox()
		{
			// Each half-extent is 0.6 of the full rect with no canvas scale factor: a 50-unit rect
			// gives a box of Position ± 30.
			Vector2 size = this.unityImageItem.rectTransform.rect.size * 0.6f;
			return new BoundingBox(this.Position - size, this.Position + size);
		}

		public Vector2 GetScaledSize()
		{
			return this.unityImageItem.rectTransform.rect.size;
		}
		
		#region ButtonUpgradeSkill "Unity"
		
		private Image unityImageItem;
		private Image unityImageItemShadow;

		void InitUnity()
		{
			// The icon is fixed to the Plus sprite; LoadContent applies it.
			this.texture = SpriteImageProvider.instance.Plus;
			
			this.Position.y = IceCore.Resolution.Size.y - this.Position.y;
			
			this.unityImageItem = UIPrefabProvider.instance.CreateNewImageItem();
			this.unityImageItem.color = this.Color;
			this.unityImageItem.rectTransform.position = this.Position;
			this.unityImageItem.rectTransform.sizeDelta = new Vector2(this.Size, this.Size);
			
			this.unityImageItemShadow = UIPrefabProvider.instance.CreateNewImageItem();
			this.unityImageItemShadow.color = this.Color;
			this.unityImageItemShadow.rectTransform.position = this.Position;
			this.unityImageItemShadow.rectTransform.sizeDelta = new Vector2(this.Size, this.Size);
			
			
			this.controllerLabel = UIPrefabProvider.instance.CreateNewImageItem();
			this.controllerLabelShadow = UIPrefabProvider.instance.CreateNewImageItem();
			
			// The label is 40 units square; with Vertical measurement the height stays 40 and the
			// width follows the arrow sprite's ratio.
			float s = 40;
			this.controllerLabel.rectTransform.sizeDelta = new Vector2(s, s);
			this.controllerLabelShadow.rectTransform.sizeDelta = new Vector2(s, s);
			
			this.controllerLabel.rectTransform.eulerAngles = new Vector3(0, 0, 90 * this.ControllerLabel);
			this.controllerLabelShadow.rectTransform.eulerAngles = new Vector3(0, 0, 90 * this.ControllerLabel);
			
			this.controllerLabel.sprite = SpriteImageProvider.instance.Arrow;
			this.controllerLabelShadow.sprite = SpriteImageProvider.instance.Arrow;
			
			// The label's fitter is set here because its sprite was just assigned; the plus images
			// get theirs in LoadContent, after their sprite is set.
			this.SetAspectRatioFitter(this.controllerLabel, SizeMeasurment.Vertical);
			this.SetAspectRatioFitter(this.controllerLabelShadow, SizeMeasurment.Vertical);
		}
		
		private void SetAspectRatioFitter(MonoBehaviour obj, SizeMeasurment measurment = SizeMeasurment.Horizontal)
		{			
			AspectRatioFitter aspectRatioFitter = obj.GetComponent<AspectRatioFitter>();
			
			SizeMeasurment sizeMeasurment = measurment;
			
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
