// Stand-in for UnityEngine.UI.MaskableGraphic (Unity UI), for running the game without Unity.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
