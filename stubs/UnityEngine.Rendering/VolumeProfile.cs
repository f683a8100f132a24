// Stand-in for UnityEngine.Rendering.VolumeProfile (render pipeline not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    /// <summary>Holds at most one VolumeComponent of each type.</summary>
    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                if (c is T match)
                {
                    component = match;
                    return true;
                }
            }
            component = null;
            return false;
        }

        public bool Has<T>() where T : VolumeComponent
        {
            return TryGet(out T _);
        }

        /// <summary>Adds a new component of the type; overrides marks all its parameters overridden.</summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            if (Has<T>())
            {
                throw new InvalidOperationException("Component already exists in the volume");
            }
            T component = ScriptableObject.CreateInstance<T>();
            component.name = typeof(T).Name;
            component.SetAllOverridesTo(overrides);
            components.Add(component);
            return component;
        }

        public void Remove<T>() where T : VolumeComponent
        {
            components.RemoveAll(c => c is T);
        }
    }
}
