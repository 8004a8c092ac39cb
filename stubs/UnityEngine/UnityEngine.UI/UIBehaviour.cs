// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI), for running the game without Unity.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
