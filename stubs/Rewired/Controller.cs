// Stand-in for Rewired's Controller, Keyboard, Mouse and Joystick classes (Rewired not available here).
using System;
using UnityEngine;

namespace Rewired
{
    public abstract class Controller
    {
        public string name { get; internal set; }
        public ControllerType type { get; internal set; }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard()
        {
            name = "Keyboard";
            type = ControllerType.Keyboard;
        }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse()
        {
            name = "Mouse";
            type = ControllerType.Mouse;
        }

        /// <summary>Cursor position in screen pixels; the host moves it through InputSim.MoveMouse.</summary>
        public Vector2 screenPosition { get; internal set; }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(string name, Guid hardwareTypeGuid)
        {
            this.name = name;
            this.hardwareTypeGuid = hardwareTypeGuid;
            type = ControllerType.Joystick;
        }

        public Guid hardwareTypeGuid { get; private set; }

        public int vibrationMotorCount
        {
            get { return 2; }
        }

        /// <summary>Runs a motor at motorLevel (0..1) for duration seconds; no device here, so it is recorded.</summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            if (motorIndex < 0 || motorIndex >= vibrationMotorCount)
            {
                return;
            }
            InputSim.vibrations.Add(new InputSim.Vibration(name, motorIndex, Mathf.Clamp01(motorLevel), duration, Time.realtimeSinceStartup));
        }
    }
}
