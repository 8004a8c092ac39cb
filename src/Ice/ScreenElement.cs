
/*
 * Base for every screen part, including Screen itself. Each hook is an empty virtual to override
 * as needed, and Screen.AddElement sets ParentScreen.
 */
namespace Ice
{
	public class ScreenElement
	{
		public Screen ParentScreen;

		public ScreenElement()
		{
		}

		public virtual void Initialize()
		{
		}

		public virtual void Start()
		{
		}

		public virtual void Stop()
		{
		}

		public virtual void LoadContent()
		{
		}

		public virtual void Update(float dt)
		{
		}
		
		public virtual void Draw()
		{
		}

		public virtual void Exit()
		{
		}
	}
}
