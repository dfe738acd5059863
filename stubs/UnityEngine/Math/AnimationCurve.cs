// Stand-in for the Unity engine: UnityEngine.AnimationCurve and Keyframe (Hermite evaluation, clamped outside the keys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable]
	public partial class AnimationCurve
	{
		readonly List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set { m_Keys.Clear(); if (value != null) m_Keys.AddRange(value); Sort(); }
		}

		public int length => m_Keys.Count;

		public Keyframe this[int index] => m_Keys[index];

		void Sort() { m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }

		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0) return 0f;
			if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
			if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
			int i = 1;
			while (m_Keys[i].time < time) i++;
			Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value; // stepped
			float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
		}

		public int AddKey(Keyframe key)
		{
			foreach (Keyframe k in m_Keys) if (k.time == key.time) return -1;
			m_Keys.Add(key);
			Sort();
			return m_Keys.IndexOf(key);
		}

		// Replaces the key at index and returns its index after re-sorting by time.
		public int MoveKey(int index, Keyframe key)
		{
			m_Keys.RemoveAt(index);
			int i = AddKey(key);
			// When another key already sits at key.time, this stub puts key back at index with its
			// new time, so two keys share one time; Unity instead keeps the old key's time,
			// key[index].time, for the moved key.
			if (i < 0) { m_Keys.Insert(index, key); Sort(); return m_Keys.IndexOf(key); }
			return i;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float t = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}
}
