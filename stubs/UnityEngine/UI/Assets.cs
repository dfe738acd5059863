// Stand-in for the Unity engine (UI/audio/video): asset types Font, Sprite, Texture, Texture2D (placeholders with a name).
namespace UnityEngine
{
    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
}
