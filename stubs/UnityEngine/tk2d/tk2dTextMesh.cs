// Stand-in for tk2dTextMesh (2D Toolkit), for running the game without Unity. Holds its text and
// colour, draws nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    private string _text = "";
    private Color _color = new Color(1f, 1f, 1f, 1f);

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }
}
