// Stands in for Unity's renderers and UI graphics: state only, nothing is drawn, as shared/ENGINE.md sets out. It is not the engine.
namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled = true;
        public Material material => _material ?? (_material = new Material());
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class TextMesh : Component
    {
        public string text;
        public int fontSize;
        public Color color = Color.white;
    }

    // The editor draws gizmos: these do nothing
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
