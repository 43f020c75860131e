// Stand-in for the Unity engine's rendering types (Renderer, MeshRenderer, MeshFilter, Mesh, Camera,
// Sprite): they keep their state; nothing is drawn. See README.md.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class Mesh : Object
    {
        public int[] triangles = new int[0];
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public sealed class Camera : Behaviour
    {
    }

    public sealed class Sprite : Object
    {
    }
}
