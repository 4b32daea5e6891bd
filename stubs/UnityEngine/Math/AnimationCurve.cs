// Stand-in for the Unity engine: AnimationCurve, keyframed float curve with Hermite interpolation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's AnimationCurve holds its keys in native engine memory, while this stub keeps them in
    /// the managed m_Curve list, and it lacks Unity's SmoothTangents method.
    /// </summary>
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField] List<Keyframe> m_Curve = new List<Keyframe>();
        [SerializeField] WrapMode m_PreInfinity = WrapMode.ClampForever;
        [SerializeField] WrapMode m_PostInfinity = WrapMode.ClampForever;

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => Curve.ToArray();
            set
            {
                m_Curve = new List<Keyframe>(value ?? new Keyframe[0]);
                SortKeys();
            }
        }

        List<Keyframe> Curve => m_Curve ?? (m_Curve = new List<Keyframe>());

        public int length => Curve.Count;

        public Keyframe this[int index] => Curve[index];

        public WrapMode preWrapMode { get => m_PreInfinity; set => m_PreInfinity = value; }
        public WrapMode postWrapMode { get => m_PostInfinity; set => m_PostInfinity = value; }

        void SortKeys()
        {
            // Stable sort by time.
            var indexed = new List<KeyValuePair<int, Keyframe>>();
            for (int i = 0; i < Curve.Count; i++) indexed.Add(new KeyValuePair<int, Keyframe>(i, Curve[i]));
            indexed.Sort((a, b) => a.Value.time != b.Value.time ? a.Value.time.CompareTo(b.Value.time) : a.Key.CompareTo(b.Key));
            Curve.Clear();
            foreach (var kv in indexed) Curve.Add(kv.Value);
        }

        int IndexOfTime(float time)
        {
            for (int i = 0; i < Curve.Count; i++) if (Curve[i].time == time) return i;
            return -1;
        }

        int InsertSorted(Keyframe key)
        {
            int i = 0;
            while (i < Curve.Count && Curve[i].time < key.time) i++;
            Curve.Insert(i, key);
            return i;
        }

        public int AddKey(Keyframe key)
        {
            if (IndexOfTime(key.time) >= 0) return -1;
            return InsertSorted(key);
        }

        public int AddKey(float time, float value)
        {
            if (IndexOfTime(time) >= 0) return -1;
            int index = InsertSorted(new Keyframe(time, value));
            // Smooth tangent for the new key from its neighbours.
            float slope = 0f;
            bool hasPrev = index > 0, hasNext = index < Curve.Count - 1;
            if (hasPrev && hasNext)
                slope = 0.5f * (Slope(Curve[index - 1], Curve[index]) + Slope(Curve[index], Curve[index + 1]));
            else if (hasPrev) slope = Slope(Curve[index - 1], Curve[index]);
            else if (hasNext) slope = Slope(Curve[index], Curve[index + 1]);
            Curve[index] = new Keyframe(time, value, slope, slope);
            return index;
        }

        static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt != 0f ? (b.value - a.value) / dt : 0f;
        }

        public int MoveKey(int index, Keyframe key)
        {
            if (index < 0 || index >= Curve.Count) throw new ArgumentOutOfRangeException(nameof(index));
            int existing = IndexOfTime(key.time);
            if (existing >= 0 && existing != index) key.time = Curve[index].time;
            Curve.RemoveAt(index);
            return InsertSorted(key);
        }

        public void RemoveKey(int index)
        {
            if (index < 0 || index >= Curve.Count) throw new ArgumentOutOfRangeException(nameof(index));
            Curve.RemoveAt(index);
        }

        /// <summary>
        /// Unity's Keyframe carries weights, and Unity evaluates weighted keys differently; the
        /// stub keys have no weights, so every segment here is plain cubic Hermite from the two
        /// tangents.
        /// </summary>
        public float Evaluate(float time)
        {
            int count = Curve.Count;
            if (count == 0) return 0f;
            if (count == 1) return Curve[0].value;
            Keyframe first = Curve[0], last = Curve[count - 1];
            float range = last.time - first.time;
            if (time < first.time)
            {
                if (range <= 0f || !WrapTime(preWrapMode, ref time, first.time, range)) return first.value;
            }
            else if (time > last.time)
            {
                if (range <= 0f || !WrapTime(postWrapMode, ref time, first.time, range)) return last.value;
            }
            if (time <= first.time) return first.value;
            if (time >= last.time) return last.value;

            int i = 1;
            while (i < count - 1 && Curve[i].time < time) i++;
            Keyframe k0 = Curve[i - 1], k1 = Curve[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value; // stepped
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        static bool WrapTime(WrapMode mode, ref float time, float start, float range)
        {
            switch (mode)
            {
                case WrapMode.Loop: time = start + Mathf.Repeat(time - start, range); return true;
                case WrapMode.PingPong: time = start + Mathf.PingPong(time - start, range); return true;
                default: return false;
            }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, value));
            return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
        }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (Curve.Count != other.Curve.Count || preWrapMode != other.preWrapMode || postWrapMode != other.postWrapMode) return false;
            for (int i = 0; i < Curve.Count; i++)
            {
                Keyframe a = Curve[i], b = other.Curve[i];
                if (a.time != b.time || a.value != b.value || a.inTangent != b.inTangent || a.outTangent != b.outTangent) return false;
            }
            return true;
        }

        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);
        public override int GetHashCode() => Curve.Count;
    }
}
