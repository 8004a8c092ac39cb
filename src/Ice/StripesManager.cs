/*
 * Holds a stripes texture field. LoadContent forwards to PrepareStripes, and Draw is a separate
 * entry point.
 */
namespace Ice
{
    public class StripesManager
    {
		UnityEngine.Texture2D stripes;


        public StripesManager()
        {}

        public void Initialize() {
            
        }

        public void LoadContent() {
            PrepareStripes();
        }

        void PrepareStripes()
        {
        }

        public void Draw()
        {}
    }
}
