// Stand-in for UnityEngine.AnimationCurve, Keyframe and Gradient (engine not available here); kept plain: linear between keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])keys.Clone();
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        // Before the first key and after the last the end values hold.
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    // Keys are joined by straight lines here, and Keyframe carries no tangents,
                    // whereas Unity's AnimationCurve evaluates a Hermite spline from each key's in
                    // and out tangents; the two agree only where the tangents follow the straight
                    // line, as on curves made by Linear. With keys (0,0) and (2,10), time 0.5
                    // gives t 0.25 and value 2.5.
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    float span = b.time - a.time;
                    float t = span > 0f ? (time - a.time) / span : 1f;
                    return a.value + (b.value - a.value) * t;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    // A new gradient is white and opaque from 0 to 1, as in Unity.
    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] colorKeysValue = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] alphaKeysValue = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            colorKeysValue = (GradientColorKey[])colorKeys.Clone();
            alphaKeysValue = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort(colorKeysValue, (a, b) => a.time.CompareTo(b.time));
            Array.Sort(alphaKeysValue, (a, b) => a.time.CompareTo(b.time));
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (colorKeysValue.Length > 0)
            {
                c = EvaluateColor(time);
            }
            c.a = alphaKeysValue.Length > 0 ? EvaluateAlpha(time) : 1f;
            return c;
        }

        private Color EvaluateColor(float time)
        {
            GradientColorKey[] k = colorKeysValue;
            float t = Segment(System.Array.ConvertAll(k, key => key.time), time, out int i);
            return Color.Lerp(k[i > 0 ? i - 1 : 0].color, k[i].color, t);
        }

        private float EvaluateAlpha(float time)
        {
            GradientAlphaKey[] k = alphaKeysValue;
            float t = Segment(System.Array.ConvertAll(k, key => key.time), time, out int i);
            return Mathf.Lerp(k[i > 0 ? i - 1 : 0].alpha, k[i].alpha, t);
        }

        // The key at or after time (clamped to the ends) and how far time lies from the key before it.
        private static float Segment(float[] times, float time, out int i)
        {
            for (i = 0; i < times.Length; i++)
            {
                if (time <= times[i])
                {
                    float span = i > 0 ? times[i] - times[i - 1] : 0f;
                    return span > 0f ? (time - times[i - 1]) / span : 1f;
                }
            }
            i = times.Length - 1;
            return 1f;
        }
    }
}
