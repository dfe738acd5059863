// Stand-in for the Unity engine (UI/audio/video): UnityEngine.EventSystems (UIBehaviour, EventSystem, event data).
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components; no lifecycle of its own here.</summary>
    public abstract class UIBehaviour : Behaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    /// <summary>What a host or test fills in before calling a pointer handler.</summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 delta { get; set; }
    }
}
