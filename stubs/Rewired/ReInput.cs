// Stand-in for Rewired.ReInput, the entry point to players and controllers (Rewired not available here).
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        private static readonly PlayerHelper playerHelper = new PlayerHelper();
        private static readonly ControllerHelper controllerHelper = new ControllerHelper();
        private static readonly MappingHelper mappingHelper = new MappingHelper();

        public static PlayerHelper players
        {
            get { return playerHelper; }
        }

        public static ControllerHelper controllers
        {
            get { return controllerHelper; }
        }

        public static MappingHelper mapping
        {
            get { return mappingHelper; }
        }

        public sealed class MappingHelper
        {
            internal MappingHelper()
            {
            }

            /// <summary>The action with that name, or null when there is none.</summary>
            public InputAction GetAction(string actionName)
            {
                InputActionData data = InputActionData.Find(actionName);
                return data == null ? null : data.action;
            }
        }

        public sealed class PlayerHelper
        {
            private readonly Player player0 = new Player();

            internal PlayerHelper()
            {
            }

            /// <summary>Only player 0 exists; other ids give null.</summary>
            public Player GetPlayer(int playerId)
            {
                return playerId == 0 ? player0 : null;
            }
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            /// <summary>
            /// Only the host's simulated presses and mouse moves set this field; Rewired itself
            /// updates the last active controller from real device input.
            /// </summary>
            internal Controller lastActive;

            internal ControllerHelper()
            {
                Keyboard = new Keyboard();
                Mouse = new Mouse();
            }

            public Keyboard Keyboard { get; private set; }
            public Mouse Mouse { get; private set; }

            public IList<Joystick> Joysticks
            {
                get { return joysticks.AsReadOnly(); }
            }

            public int joystickCount
            {
                get { return joysticks.Count; }
            }

            public Controller GetLastActiveController()
            {
                return lastActive;
            }
        }
    }
}
