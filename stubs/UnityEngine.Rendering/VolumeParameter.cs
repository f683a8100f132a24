// Stand-in for the volume parameter types of UnityEngine.Rendering (render pipeline not available here).
namespace UnityEngine.Rendering
{
    public class VolumeParameter<T>
    {
        protected T m_Value;

        protected VolumeParameter(T value)
        {
            m_Value = value;
        }

        public virtual T value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>Sets the value (overriding the default; there is no blending here).</summary>
        public void Override(T x)
        {
            value = x;
        }
    }

    /// <summary>A float kept between min and max.</summary>
    public class ClampedFloatParameter : VolumeParameter<float>
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max) : base(value)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, min, max); }
        }
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value) : base(value)
        {
        }

        /// <summary>Each channel linearly from from to to.</summary>
        public void Interp(Color from, Color to, float t)
        {
            m_Value = new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
                from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }
}
