// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Graphics (Unity engine), for
// running the game without Unity. Textures hold nothing; Blit does nothing.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
    }

    public class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }
}
