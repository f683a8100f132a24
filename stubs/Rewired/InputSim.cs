// Host-side: stands in for the devices Rewired would read (Rewired not available here); the host and tests press actions through it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Host-side: presses actions, sets axes, moves the mouse and attaches pads. A press is queued and
    /// fired in the next frame's EngineLoop.BeforeUpdate, where the action's ButtonJustPressed
    /// delegates run once while its map category is enabled.
    /// </summary>
    public static class InputSim
    {
        /// <summary>Host-side: one vibration request sent to a pad motor.</summary>
        public struct Vibration
        {
            public string joystick;
            public int motor;
            public float level;
            public float duration;
            public float time;

            public Vibration(string joystick, int motor, float level, float duration, float time)
            {
                this.joystick = joystick;
                this.motor = motor;
                this.level = level;
                this.duration = duration;
                this.time = time;
            }
        }

        private struct Press
        {
            public InputActionData action;
            public Controller source;
        }

        private static readonly List<Press> pending = new List<Press>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<Vibration> vibrations = new List<Vibration>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.BeforeUpdate += FirePending;
            EngineLoop.OnReset += Reset;
        }

        /// <summary>Host-side: presses an action on the keyboard (or the mouse when only the mouse is bound to it); fires next frame.
        /// A mouse press does not reach player 0 while the mouse does not feed it.</summary>
        public static void PressAction(string actionName)
        {
            InputActionData action = Require(actionName);
            ReInput.ControllerHelper controllers = ReInput.controllers;
            Controller source = controllers.Keyboard;
            if (action.keyboard == null && action.mouse != null)
            {
                if (!ReInput.players.GetPlayer(0).controllers.hasMouse)
                {
                    return;
                }
                source = controllers.Mouse;
            }
            Queue(action, source);
        }

        /// <summary>Host-side: presses an action on the first attached pad; fires next frame.</summary>
        public static void PressWithJoystick(string actionName)
        {
            InputActionData action = Require(actionName);
            if (ReInput.controllers.joystickCount == 0)
            {
                throw new InvalidOperationException("No joystick attached; call InputSim.AttachJoystick first.");
            }
            Queue(action, ReInput.controllers.joysticks[0]);
        }

        /// <summary>Host-side: holds an axis action (e.g. MoveHorizontal) at value (-1..1) until changed.</summary>
        public static void SetAxis(string actionName, float value)
        {
            Require(actionName);
            axes[actionName] = Mathf.Clamp(value, -1f, 1f);
        }

        /// <summary>Host-side: moves the mouse to a screen position; the mouse becomes the last active controller.</summary>
        public static void MoveMouse(Vector2 screenPosition)
        {
            ReInput.controllers.Mouse.screenPosition = screenPosition;
            if (ReInput.players.GetPlayer(0).controllers.hasMouse)
            {
                ReInput.controllers.lastActive = ReInput.controllers.Mouse;
            }
        }

        /// <summary>Host-side: plugs in a pad; Input.GetJoystickNames lists it too.</summary>
        public static Joystick AttachJoystick(string name, Guid hardwareTypeGuid)
        {
            Joystick joystick = new Joystick(name, hardwareTypeGuid);
            ReInput.controllers.joysticks.Add(joystick);
            Input.joystickNames.Add(name);
            return joystick;
        }

        /// <summary>Host-side: unplugs every pad.</summary>
        public static void DetachJoysticks()
        {
            ReInput.ControllerHelper controllers = ReInput.controllers;
            if (controllers.lastActive is Joystick)
            {
                controllers.lastActive = null;
            }
            foreach (Joystick joystick in controllers.joysticks)
            {
                Input.joystickNames.Remove(joystick.name);
            }
            controllers.joysticks.Clear();
        }

        /// <summary>Host-side: every vibration request so far, oldest first.</summary>
        public static IReadOnlyList<Vibration> Vibrations
        {
            get { return vibrations; }
        }

        /// <summary>Host-side: whether a map category (Luna, Dialogue, UI) is enabled for player 0.</summary>
        public static bool IsCategoryEnabled(string categoryName)
        {
            return ReInput.players.GetPlayer(0).controllers.maps.IsCategoryEnabled(categoryName);
        }

        private static InputActionData Require(string actionName)
        {
            InputActionData action = InputActionData.Find(actionName);
            if (action == null)
            {
                throw new ArgumentException("No input action named \"" + actionName + "\"", "actionName");
            }
            return action;
        }

        private static void Queue(InputActionData action, Controller source)
        {
            Press press = new Press();
            press.action = action;
            press.source = source;
            pending.Add(press);
            ReInput.controllers.lastActive = source;
        }

        private static void FirePending()
        {
            if (pending.Count == 0)
            {
                return;
            }
            List<Press> presses = new List<Press>(pending);
            pending.Clear();
            Player player = ReInput.players.GetPlayer(0);
            foreach (Press press in presses)
            {
                player.FireButtonJustPressed(press.action);
            }
        }

        private static void Reset()
        {
            pending.Clear();
            axes.Clear();
            vibrations.Clear();
            DetachJoysticks();
            ReInput.controllers.lastActive = null;
            ReInput.controllers.Mouse.screenPosition = Vector2.zero;
            Player player = ReInput.players.GetPlayer(0);
            player.ClearEvents();
            player.controllers.maps.Clear();
            player.controllers.hasMouse = true;
        }
    }
}
