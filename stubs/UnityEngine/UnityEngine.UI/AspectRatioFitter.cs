// Stand-in for UnityEngine.UI.AspectRatioFitter (Unity UI), for running the game without Unity.
// Applies its ratio to the rectTransform's sizeDelta when aspectMode or aspectRatio is set.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class AspectRatioFitter : UIBehaviour
    {
        /// <summary>
        /// Unity's FitInParent and EnvelopeParent modes are not present in this stub.
        /// </summary>
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth
        }

        private AspectMode m_AspectMode = AspectMode.None;
        private float m_AspectRatio = 1f;

        public AspectMode aspectMode
        {
            get { return m_AspectMode; }
            set
            {
                m_AspectMode = value;
                Apply();
            }
        }

        public float aspectRatio
        {
            get { return m_AspectRatio; }
            set
            {
                m_AspectRatio = value;
                Apply();
            }
        }

        /// <summary>
        /// Runs only when a property is set, whereas Unity reapplies the ratio whenever the rect
        /// changes.
        /// </summary>
        private void Apply()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null)
                return;
            Vector2 size = rt.sizeDelta;
            if (m_AspectMode == AspectMode.WidthControlsHeight)
                rt.sizeDelta = new Vector2(size.x, size.x / m_AspectRatio);
            else if (m_AspectMode == AspectMode.HeightControlsWidth)
                rt.sizeDelta = new Vector2(size.y * m_AspectRatio, size.y);
        }
    }
}
