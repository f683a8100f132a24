// Stand-in for the action and map setup Rewired keeps in its Input Manager asset (Rewired not available here).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Rewired
{
    /// <summary>One action read from ProjectSettings/InputActions.txt with its category and bindings.</summary>
    internal sealed class InputActionData
    {
        public string name;
        public string category;
        public ActionElementMap keyboard;
        public ActionElementMap mouse;
        public ActionElementMap joystick;
        public InputAction action;

        private static List<InputActionData> all;

        /// <summary>Every action, loaded once from the project data beside the game.</summary>
        public static List<InputActionData> All
        {
            get
            {
                if (all == null)
                {
                    all = Load(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputActions.txt"));
                }
                return all;
            }
        }

        public static InputActionData Find(string actionName)
        {
            if (actionName == null)
            {
                return null;
            }
            foreach (InputActionData action in All)
            {
                if (action.name == actionName)
                {
                    return action;
                }
            }
            return null;
        }

        private static List<InputActionData> Load(string path)
        {
            List<InputActionData> actions = new List<InputActionData>();
            if (!File.Exists(path))
            {
                Debug.LogWarning("Rewired: no input actions at " + path);
                return actions;
            }

            // Keyboard keys and mouse elements are numbered in the order they first appear.
            Dictionary<string, int> keyIds = new Dictionary<string, int>();
            Dictionary<string, int> mouseIds = new Dictionary<string, int>();

            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] f = line.Split(',');
                if (f.Length < 7)
                {
                    Debug.LogWarning("Rewired: bad input action line: " + line);
                    continue;
                }
                InputActionData action = new InputActionData();
                action.name = f[0].Trim();
                action.category = f[1].Trim();
                action.action = new InputAction();

                string key = f[3].Trim();
                if (key.Length > 0)
                {
                    // Element ids for keys and mouse elements depend on the order they first
                    // appear in the file, unlike Rewired, which gives each keyboard key and mouse
                    // element a fixed identifier id.
                    action.keyboard = MakeMap(IdFor(keyIds, key), key);
                }
                string mouseElement = f[4].Trim();
                if (mouseElement.Length > 0)
                {
                    action.mouse = MakeMap(IdFor(mouseIds, mouseElement), mouseElement);
                }
                string padId = f[5].Trim();
                if (padId.Length > 0)
                {
                    action.joystick = MakeMap(int.Parse(padId), f[6].Trim());
                }
                actions.Add(action);
            }
            return actions;
        }

        private static int IdFor(Dictionary<string, int> ids, string element)
        {
            int id;
            if (!ids.TryGetValue(element, out id))
            {
                id = ids.Count;
                ids[element] = id;
            }
            return id;
        }

        private static ActionElementMap MakeMap(int elementId, string elementName)
        {
            ActionElementMap map = new ActionElementMap();
            map.elementIdentifierId = elementId;
            map.elementIdentifierName = elementName;
            return map;
        }

        public ActionElementMap MapFor(ControllerType type)
        {
            switch (type)
            {
                case ControllerType.Keyboard: return keyboard;
                case ControllerType.Mouse: return mouse;
                default: return joystick;
            }
        }
    }
}
