// Stand-in for UnityEngine.UI.Text (Unity UI), for running the game without Unity. Draws nothing;
// it sizes its rectTransform to its text (0.6 x fontSize per character wide, fontSize per line high).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;
        private bool m_SupportRichText = true;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                Resize();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                m_FontSize = value;
                Resize();
            }
        }

        public bool supportRichText
        {
            get { return m_SupportRichText; }
            set { m_SupportRichText = value; }
        }

        private void Resize()
        {
            string[] lines = m_Text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                if (line.Length > longest)
                    longest = line.Length;
            }
            rectTransform.sizeDelta = new Vector2(0.6f * m_FontSize * longest, m_FontSize * lines.Length);
        }
    }
}
