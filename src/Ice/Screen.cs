/*
 * Groups child elements into one screen and forwards every lifecycle call to them in the order
 * they were added. Each Update first updates the children. It then checks for a back request from
 * Escape or a controller's Back or B button. While a controller is connected, it moves a selection
 * over the registered buttons and forwards A and D-pad left/right presses to the selected one. An
 * element must be added to be updated and drawn, and must also be registered to be selectable by
 * controller.
 */
using System.Collections.Generic;

namespace Ice
{
	public partial class Screen : ScreenElement
	{
		private List<ScreenElement> elements = new List<ScreenElement>();
		private List<ScreenElement> registeredButtons = new List<ScreenElement>();

		public ScreenElement SelectedElement;
		/// <summary>
		/// Kept between frames and wrapped into range each time the controller logic runs.
		/// </summary>
		private int selectedId = 0;

		public Screen()
		{
		}

		public void AddElement(ScreenElement el)
		{
			el.ParentScreen = this;
			elements.Add(el);
		}

		public void RegisterButton(ScreenElement el)
		{
			// Registration order is the navigation order: down steps to the next registered
			// element and up steps to the previous one.
			registeredButtons.Add(el);
		}

		public override void Initialize()
		{
			for(int i = 0; i < elements.Count; i++)
			{
				elements[i].Initialize();
			}
		}

		public override void Start()
		{
			foreach(var element in elements)
			{
				element.Start();
			}
		}

		public override void Stop()
		{
			foreach(var element in elements)
			{
				element.Stop();
			}
		}

		public override void LoadContent()
		{
			foreach(var element in elements)
			{
				element.LoadContent();
			}
		}

		public override void Update(float dt)
		{
			foreach(var element in elements)
			{
				element.Update(dt);
			}

			CheckBackKey();

			if(IceCore.ControllerInput.HasConnectedController)
			{
				UpdateController();
			}
			else
			{
				// Without a controller nothing is highlighted, but selectedId keeps its value for
				// when a controller reconnects.
				SelectedElement = null;
			}
		}

		public override void Draw()
		{
			foreach(var element in elements)
			{
				element.Draw();
			}
		}

		public override void Exit()
		{
			foreach(var element in elements)
			{
				element.Exit();
			}
		}

		protected virtual void OnBackKey()
		{
		}

		public virtual bool HasOpaqueBackground()
		{
			return true;
		}

		private void CheckBackKey()
		{
			bool back = UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape);
			foreach(var pad in IceCore.ControllerInput.ConnectedControllers)
			{
				if(IsPressed(pad, Microsoft.Xna.Framework.Input.Buttons.Back) || IsPressed(pad, Microsoft.Xna.Framework.Input.Buttons.B))
				{
					back = true;
				}
			}

			// OnBackKey runs at most once per frame, however many inputs signalled back.
			if(back)
			{
				OnBackKey();
			}
		}

		/// <summary>
		/// D-pad or left stick up/down moves SelectedElement over the registered buttons (each
		/// button shows its marker while it is selected), A clicks it, D-pad left/right side-click it.
		/// </summary>
		private void UpdateController()
		{
			if(registeredButtons.Count == 0)
			{
				SelectedElement = null;
				return;
			}

			var pads = IceCore.ControllerInput.ConnectedControllers;
			// Every connected pad counts, so two pads pressing down in the same frame move two
			// steps. The stick counts only on the frame it crosses 0.5, so holding it moves once.
			foreach(var pad in pads)
			{
				if((pad.Current.DPad.Up && !pad.Last.DPad.Up) || (pad.Current.ThumbSticks.Left.y > 0.5f && pad.Last.ThumbSticks.Left.y <= 0.5f))
				{
					selectedId--;
				}
				if((pad.Current.DPad.Down && !pad.Last.DPad.Down) || (pad.Current.ThumbSticks.Left.y < -0.5f && pad.Last.ThumbSticks.Left.y >= -0.5f))
				{
					selectedId++;
				}
			}
			// Stepping up from the first button gives -1, which Mod folds back into range, so the
			// selection wraps around.
			selectedId = MyMathHelper.Mod(selectedId, registeredButtons.Count);
			SelectedElement = registeredButtons[selectedId];

			var button = SelectedElement as Button;
			var buttonImage = SelectedElement as ButtonImage;
			var colors = SelectedElement as ButtonSelectColorContainer;
			foreach(var pad in pads)
			{
				int side = 0;
				if(pad.Current.DPad.Left && !pad.Last.DPad.Left)
				{
					side = -1;
				}
				if(pad.Current.DPad.Right && !pad.Last.DPad.Right)
				{
					// If left and right are both newly pressed, right wins because it is checked
					// last.
					side = 1;
				}

				if(IsPressed(pad, Microsoft.Xna.Framework.Input.Buttons.A))
				{
					if(button != null)
					{
						button.ControllerClick();
					}
					if(buttonImage != null)
					{
						buttonImage.ControllerClick();
					}
				}
				if(side != 0)
				{
					if(button != null)
					{
						button.ControllerSideClick(side);
					}
					if(buttonImage != null)
					{
						buttonImage.ControllerSideClick(side);
					}
					if(colors != null)
					{
						colors.ControllerSideClick(side);
					}
				}
			}
		}

		private static bool IsPressed(ControllerInputManager.GamePadStatePair pad, Microsoft.Xna.Framework.Input.Buttons button)
		{
			// True only on the frame the button goes down, so holding it fires once.
			return pad.Current.IsButtonDown(button) && pad.Last.IsButtonUp(button);
		}
	}
}
