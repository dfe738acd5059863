// Stand-in for the Unity engine (UI/audio/video): UnityEngine.Events (UnityAction, UnityEvent) as plain listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>The listeners a scene adds stand for its persistent ones: Instantiate copies them, each
    /// retargeted to the copy where its target lies inside the copied tree.</summary>
    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [SerializeField] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray()) call(arg0);
        }
    }
}
