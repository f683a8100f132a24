// Stand-in for UnityEngine.UI.Selectable (engine not available here): interactable, navigation and selection.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI element that can be selected. Explicit navigation answers the set neighbours;
    /// automatic, horizontal and vertical navigation pick the nearest interactable Selectable
    /// on an active object in that direction by position.
    /// </summary>
    public class Selectable : UIBehaviour, IMoveHandler
    {
        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private bool m_Interactable = true;

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        /// <summary>Makes this the current EventSystem's selected object.</summary>
        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system == null || system.alreadySelecting)
            {
                return;
            }
            system.SetSelectedGameObject(gameObject);
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return Neighbour(m_Navigation.selectOnLeft, new Vector3(-1f, 0f, 0f), Navigation.Mode.Horizontal);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return Neighbour(m_Navigation.selectOnRight, new Vector3(1f, 0f, 0f), Navigation.Mode.Horizontal);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return Neighbour(m_Navigation.selectOnUp, new Vector3(0f, 1f, 0f), Navigation.Mode.Vertical);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return Neighbour(m_Navigation.selectOnDown, new Vector3(0f, -1f, 0f), Navigation.Mode.Vertical);
        }

        /// <summary>Moves the selection to the neighbour in the event's direction, if any.</summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
            }
            if (next != null && next.IsActive())
            {
                eventData.selectedObject = next.gameObject;
            }
        }

        private Selectable Neighbour(Selectable explicitTarget, Vector3 direction, Navigation.Mode axisMode)
        {
            Navigation.Mode mode = m_Navigation.mode;
            if (mode == Navigation.Mode.Explicit)
            {
                return explicitTarget;
            }
            if (mode == Navigation.Mode.Automatic || mode == axisMode)
            {
                return FindSelectable(direction);
            }
            return null;
        }

        // Nearest interactable Selectable whose position lies in the direction; nearer and more
        // in line scores higher.
        private Selectable FindSelectable(Vector3 direction)
        {
            Vector3 from = transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable other in Object.FindObjectsOfType<Selectable>())
            {
                if (other == null || other == this || !other.IsInteractable() || !other.IsActive() || other.m_Navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 offset = other.transform.position - from;
                float along = Vector3.Dot(direction, offset);
                if (along <= 0f)
                {
                    continue;
                }
                float score = along / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }
    }
}
