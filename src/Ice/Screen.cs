using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;

namespace Ice
{
	public partial class Screen : ScreenElement
	{
		private List<ScreenElement> elements = new List<ScreenElement>();
		private List<ScreenElement> registeredButtons = new List<ScreenElement>();

		public ScreenElement SelectedElement;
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
	}
}
