// Stand-in for UnityEngine.UI.Image (Unity UI), for running the game without Unity. Draws nothing.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }
}
