// Stand-in for the volume parameter types of UnityEngine.Rendering (render pipeline not available here).
namespace UnityEngine.Rendering
{
    public abstract class VolumeParameter
    {
        protected bool m_OverrideState;

        /// <summary>Whether this parameter overrides the default when its volume blends.</summary>
        public virtual bool overrideState
        {
            get { return m_OverrideState; }
            set { m_OverrideState = value; }
        }
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter() : this(default(T), false)
        {
        }

        protected VolumeParameter(T value, bool overrideState)
        {
            m_Value = value;
            m_OverrideState = overrideState;
        }

        public virtual T value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>Sets the value and marks it overridden.</summary>
        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }

        /// <summary>Sets the value between from and to at t (this base type switches at t > 0).</summary>
        public virtual void Interp(T from, T to, float t)
        {
            m_Value = t > 0f ? to : from;
        }
    }

    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }

        public override void Interp(float from, float to, float t)
        {
            m_Value = from + (to - from) * t;
        }
    }

    /// <summary>A float kept between min and max.</summary>
    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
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
        public bool hdr;
        public bool showAlpha = true;
        public bool showEyeDropper = true;

        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState)
        {
        }

        public ColorParameter(Color value, bool hdr, bool showAlpha, bool showEyeDropper, bool overrideState = false) : base(value, overrideState)
        {
            this.hdr = hdr;
            this.showAlpha = showAlpha;
            this.showEyeDropper = showEyeDropper;
        }

        /// <summary>Each channel linearly from from to to.</summary>
        public override void Interp(Color from, Color to, float t)
        {
            m_Value = new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
                from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }
}
