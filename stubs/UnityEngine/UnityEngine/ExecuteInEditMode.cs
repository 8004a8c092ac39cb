// Stand-in for UnityEngine.ExecuteInEditMode (Unity engine), for running the game without Unity.
// There is no editor here; the attribute only marks.
using System;

namespace UnityEngine
{
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
