// Stand-in for InControl.InputControl (InControl input plug-in), for running the game without Unity.
namespace InControl
{
    public class InputControl : OneAxisInputControl
    {
    }
}
