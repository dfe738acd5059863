// Stand-in for the Unity engine (UI/audio/video): Canvas, RectTransform members, TextAnchor.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleCenter = 4
    }

    /// <summary>Only enabled (from Behaviour) is used: it shows or hides the whole UI under it.</summary>
    public class Canvas : Behaviour
    {
    }

    public partial class RectTransform
    {
        /// <summary>With the anchors together at the parent's pivot (the plain case here), the
        /// anchored position is the local position's x and y.</summary>
        public Vector2 anchoredPosition
        {
            get { var p = localPosition; return new Vector2(p.x, p.y); }
            set { var p = localPosition; localPosition = new Vector3(value.x, value.y, p.z); }
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }
}
