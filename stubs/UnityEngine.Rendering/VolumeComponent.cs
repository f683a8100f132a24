// Stand-in for UnityEngine.Rendering.VolumeComponent (render pipeline not available here).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace UnityEngine.Rendering
{
    /// <summary>A set of effect parameters (its VolumeParameter fields) kept in a VolumeProfile.</summary>
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;

        /// <summary>The VolumeParameter fields of this component, in declaration order.</summary>
        public ReadOnlyCollection<VolumeParameter> parameters
        {
            get
            {
                List<VolumeParameter> list = new List<VolumeParameter>();
                foreach (FieldInfo info in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (typeof(VolumeParameter).IsAssignableFrom(info.FieldType) && info.GetValue(this) is VolumeParameter parameter)
                    {
                        list.Add(parameter);
                    }
                }
                return list.AsReadOnly();
            }
        }

        public void SetAllOverridesTo(bool state)
        {
            foreach (VolumeParameter parameter in parameters)
            {
                parameter.overrideState = state;
            }
        }
    }
}
