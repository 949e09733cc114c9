// Stand-in for UnityEngine.Events (UnityEvent) and UnityEngine.EventSystems (UIBehaviour, pointer handlers): plain listener lists.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        /// <summary>Calls the listeners present when it starts, in the order added.</summary>
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public class PointerEventData { }
}
