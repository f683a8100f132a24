// Stand-in for UnityEngine.EventSystems.EventSystem (engine not available here): the UI selection.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps the selected UI object. Selecting sends IDeselectHandler.OnDeselect to the old
    /// object's enabled components and ISelectHandler.OnSelect to the new one's. current is the
    /// first enabled EventSystem (setting it moves that one to the front). With no input module
    /// here, the host drives the UI through Submit and Move (host-side), and firstSelectedGameObject
    /// is selected when the system starts, as an input module does when it activates.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static List<EventSystem> systems = new List<EventSystem>();

        [SerializeField] private GameObject m_FirstSelected;
        private GameObject currentSelected;
        private bool selecting;

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.OnReset += () => systems = new List<EventSystem>();
        }

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                int index = systems.IndexOf(value);
                if (index > 0)
                {
                    systems.RemoveAt(index);
                    systems.Insert(0, value);
                }
            }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return currentSelected; }
        }

        public bool alreadySelecting
        {
            get { return selecting; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == currentSelected)
            {
                return;
            }
            selecting = true;
            try
            {
                Execute<IDeselectHandler>(currentSelected, handler => handler.OnDeselect(pointer));
                currentSelected = selected;
                Execute<ISelectHandler>(currentSelected, handler => handler.OnSelect(pointer));
            }
            finally
            {
                selecting = false;
            }
        }

        /// <summary>Host-side: the submit button, as the input module sends it (clicks a selected Button).</summary>
        public bool Submit()
        {
            return Execute<ISubmitHandler>(currentSelected, handler => handler.OnSubmit(new BaseEventData(this)));
        }

        /// <summary>Host-side: a navigation move from the selected object, as the input module sends it.</summary>
        public bool Move(MoveDirection direction)
        {
            AxisEventData data = new AxisEventData(this) { moveDir = direction };
            return Execute<IMoveHandler>(currentSelected, handler => handler.OnMove(data));
        }

        /// <summary>Calls the handler on every enabled component of the object that has it.</summary>
        internal static bool Execute<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            bool any = false;
            foreach (Component component in target.GetComponents<Component>())
            {
                T handler = component as T;
                if (handler == null || (component is Behaviour behaviour && !behaviour.isActiveAndEnabled))
                {
                    continue;
                }
                call(handler);
                any = true;
            }
            return any;
        }

        private void OnEnable()
        {
            if (!systems.Contains(this))
            {
                systems.Add(this);
            }
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }

        private void Start()
        {
            if (currentSelected == null && m_FirstSelected != null)
            {
                SetSelectedGameObject(m_FirstSelected);
            }
        }
    }
}
