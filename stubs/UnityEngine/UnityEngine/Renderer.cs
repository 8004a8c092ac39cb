// Stand-in for UnityEngine.Renderer, SpriteRenderer, MeshRenderer, MeshFilter and
// MaterialPropertyBlock (Unity engine), for running the game without Unity. They hold their data
// and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private MaterialPropertyBlock propertyBlock;

        public bool enabled { get; set; } = true;

        // Nothing is drawn here: a renderer counts as visible while it is enabled on an active object.
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { propertyBlock = properties; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        private Mesh ownMesh;

        // As in Unity, a filter without a mesh makes a new one.
        public Mesh mesh
        {
            get
            {
                if (ownMesh == null)
                    ownMesh = new Mesh();
                return ownMesh;
            }
            set { ownMesh = value; }
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void SetColor(int nameID, Color value) { values[nameID] = value; }
        public void SetFloat(int nameID, float value) { values[nameID] = value; }
    }
}
