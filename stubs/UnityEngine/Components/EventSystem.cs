// Stand-in for the engine's UIBehaviour and EventSystem (UnityEngine.EventSystems): pointer-over-UI is answered by the host.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        [SerializeField] GameObject m_FirstSelected;

        // The last enabled one.
        public static EventSystem current => systems.Count > 0 ? systems[systems.Count - 1] : null;

        public GameObject firstSelectedGameObject { get => m_FirstSelected; set => m_FirstSelected = value; }

        public bool IsPointerOverGameObject() => EngineHost.PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => EngineHost.PointerOverUI;

        void OnEnable() { systems.Remove(this); systems.Add(this); }
        void OnDisable() => systems.Remove(this);
    }
}
