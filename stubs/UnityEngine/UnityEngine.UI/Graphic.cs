// Stand-in for UnityEngine.UI.Graphic (Unity UI), for running the game without Unity.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        protected Color m_Color = new Color(1f, 1f, 1f, 1f);

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // The GameObject's RectTransform; one replaces a plain Transform on first use.
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                if (rt == null)
                    rt = gameObject.AddComponent<RectTransform>();
                return rt;
            }
        }
    }
}
