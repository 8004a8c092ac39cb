// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity engine), for running the game
// without Unity. Plain data holders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // The same id for the same name for the whole run.
        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }
    }
}
