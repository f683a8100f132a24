// Stand-in for Rewired.Player with its ControllerHelper and MapHelper (Rewired not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        private sealed class EventEntry
        {
            public Action<InputActionEventData> callback;
            public UpdateLoopType updateLoop;
            public InputActionEventType eventType;
            public string actionName;
        }

        private readonly List<EventEntry> events = new List<EventEntry>();

        internal Player()
        {
            controllers = new ControllerHelper();
        }

        public ControllerHelper controllers { get; private set; }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            if (callback == null)
            {
                return;
            }
            if (InputActionData.Find(actionName) == null)
            {
                Debug.LogError("Rewired: no action named \"" + actionName + "\"");
                return;
            }
            EventEntry entry = new EventEntry();
            entry.callback = callback;
            entry.updateLoop = updateLoop;
            entry.eventType = eventType;
            entry.actionName = actionName;
            events.Add(entry);
        }

        /// <summary>Removes the callback from every action and event it was added for.</summary>
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            events.RemoveAll(e => e.callback.Equals(callback));
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            events.RemoveAll(e => e.callback.Equals(callback) && e.updateLoop == updateLoop && e.eventType == eventType && e.actionName == actionName);
        }

        /// <summary>Axis value set by the host; 0 while the action's category is disabled.</summary>
        public float GetAxis(string actionName)
        {
            InputActionData action = InputActionData.Find(actionName);
            if (action == null || !controllers.maps.IsCategoryEnabled(action.category))
            {
                return 0f;
            }
            float value;
            return InputSim.axes.TryGetValue(actionName, out value) ? value : 0f;
        }

        /// <summary>Runs the ButtonJustPressed delegates of a pressed action, from a snapshot of the list.</summary>
        internal void FireButtonJustPressed(InputActionData action)
        {
            if (!controllers.maps.IsCategoryEnabled(action.category))
            {
                return;
            }
            List<EventEntry> snapshot = events.FindAll(e => e.actionName == action.name && e.eventType == InputActionEventType.ButtonJustPressed && e.updateLoop == UpdateLoopType.Update);
            foreach (EventEntry entry in snapshot)
            {
                // As in Unity, a handler's exception is logged and the other handlers still run.
                try
                {
                    entry.callback(new InputActionEventData());
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal void ClearEvents()
        {
            events.Clear();
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper()
            {
                maps = new MapHelper();
                hasMouse = true;
            }

            public MapHelper maps { get; private set; }

            /// <summary>Whether the mouse feeds this player; while false, moving it does not make it the last active controller.</summary>
            public bool hasMouse { get; set; }

            public Keyboard Keyboard
            {
                get { return ReInput.controllers.Keyboard; }
            }

            public Mouse Mouse
            {
                get { return ReInput.controllers.Mouse; }
            }

            public IList<Joystick> Joysticks
            {
                get { return ReInput.controllers.Joysticks; }
            }

            public int joystickCount
            {
                get { return ReInput.controllers.joystickCount; }
            }

            /// <summary>The controller last used, or null when none has been used yet or it was the mouse while the mouse does not feed this player.</summary>
            public Controller GetLastActiveController()
            {
                Controller last = ReInput.controllers.GetLastActiveController();
                return last is Mouse && !hasMouse ? null : last;
            }

            public sealed class MapHelper
            {
                private readonly Dictionary<string, bool> categoryEnabled = new Dictionary<string, bool>();

                internal MapHelper()
                {
                }

                /// <summary>Enables or disables the maps of a category on every controller.</summary>
                public void SetMapsEnabled(bool state, string categoryName)
                {
                    categoryEnabled[categoryName] = state;
                }

                /// <summary>Categories start enabled, as every map is loaded enabled.</summary>
                internal bool IsCategoryEnabled(string categoryName)
                {
                    bool state;
                    return !categoryEnabled.TryGetValue(categoryName, out state) || state;
                }

                internal void Clear()
                {
                    categoryEnabled.Clear();
                }

                /// <summary>The first binding of the action on that controller, or null when it has none.</summary>
                public ActionElementMap GetFirstElementMapWithAction(Controller controller, string actionName, bool skipDisabledMaps)
                {
                    if (controller == null)
                    {
                        return null;
                    }
                    InputActionData action = InputActionData.Find(actionName);
                    if (action == null)
                    {
                        return null;
                    }
                    if (skipDisabledMaps && !IsCategoryEnabled(action.category))
                    {
                        return null;
                    }
                    return action.MapFor(controller.type);
                }
            }
        }
    }
}
