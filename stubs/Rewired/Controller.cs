// Stand-in for Rewired's Controller, Keyboard, Mouse and Joystick classes (Rewired not available here).
using System;
using UnityEngine;

namespace Rewired
{
    public abstract class Controller
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
        public ControllerType type { get; internal set; }

        public override string ToString()
        {
            return name;
        }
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
        private readonly float[] motorLevels = new float[2];
        private readonly float[] motorEnds = new float[2];

        internal Joystick(int id, string name, Guid hardwareTypeGuid)
        {
            this.id = id;
            this.name = name;
            this.hardwareTypeGuid = hardwareTypeGuid;
            type = ControllerType.Joystick;
        }

        public Guid hardwareTypeGuid { get; private set; }

        public int vibrationMotorCount
        {
            get { return motorLevels.Length; }
        }

        /// <summary>Runs a motor at motorLevel (0..1) for duration seconds of real time (0 = until changed).</summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            if (motorIndex < 0 || motorIndex >= motorLevels.Length)
            {
                return;
            }
            motorLevel = Mathf.Clamp01(motorLevel);
            motorLevels[motorIndex] = motorLevel;
            motorEnds[motorIndex] = duration > 0 ? Time.realtimeSinceStartup + duration : float.PositiveInfinity;
            InputSim.vibrations.Add(new InputSim.Vibration(name, motorIndex, motorLevel, duration, Time.realtimeSinceStartup));
        }

        /// <summary>Current level of a motor; a timed vibration reads 0 once its duration has passed.</summary>
        public float GetVibration(int motorIndex)
        {
            if (motorIndex < 0 || motorIndex >= motorLevels.Length)
            {
                return 0f;
            }
            return Time.realtimeSinceStartup < motorEnds[motorIndex] ? motorLevels[motorIndex] : 0f;
        }

        public void StopVibration()
        {
            for (int i = 0; i < motorLevels.Length; i++)
            {
                motorLevels[i] = 0f;
                motorEnds[i] = 0f;
            }
        }
    }
}
