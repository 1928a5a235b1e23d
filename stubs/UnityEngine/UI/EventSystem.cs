// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current one and its selected object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        public GameObject firstSelectedGameObject;
        GameObject m_Selected;

        public static EventSystem current { get { return s_Current; } set { s_Current = value; } }
        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        protected virtual void OnEnable() { s_Current = this; }
        protected virtual void OnDisable() { if (s_Current == this) s_Current = null; }
        protected virtual void Start() { if (m_Selected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject); }

        /// <summary>
        /// Only stores the object; Unity also sends deselect and select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }
    }
}
