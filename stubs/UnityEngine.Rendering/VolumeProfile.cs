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

        /// <summary>Adds a new component of the type (overrides has no effect without blending).</summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            if (TryGet(out T _))
            {
                throw new InvalidOperationException("Component already exists in the volume");
            }
            T component = ScriptableObject.CreateInstance<T>();
            component.name = typeof(T).Name;
            components.Add(component);
            return component;
        }
    }
}
