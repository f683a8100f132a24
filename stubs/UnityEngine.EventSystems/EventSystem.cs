// Stand-in for UnityEngine.EventSystems.EventSystem (engine not available here): the UI selection.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps the selected UI object; selecting sends ISelectHandler.OnSelect to the new object's
    /// enabled components. current is the first enabled EventSystem.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static List<EventSystem> systems = new List<EventSystem>();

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
                // Unlike Unity, which first sends OnDeselect to the object losing the selection,
                // this stub notifies only the newly selected object's enabled ISelectHandler
                // components.
                currentSelected = selected;
                BaseEventData data = new BaseEventData(this);
                if (currentSelected != null)
                {
                    foreach (Component component in currentSelected.GetComponents<Component>())
                    {
                        if (component is ISelectHandler handler && !(component is Behaviour behaviour && !behaviour.isActiveAndEnabled))
                        {
                            handler.OnSelect(data);
                        }
                    }
                }
            }
            finally
            {
                selecting = false;
            }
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
    }
}
