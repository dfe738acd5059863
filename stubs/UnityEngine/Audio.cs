// Stand-in for the Unity engine (UI/audio/video): AudioClip, AudioSource and UnityEngine.Audio mixers; nothing is heard, playback only runs in game time.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; the host sets it (placeholder clips are 0 long).</summary>
        public float length { get; set; }

        /// <summary>Host API: a placeholder clip of the given name and length in seconds.</summary>
        public static AudioClip Create(string name, float lengthSeconds)
        {
            return new AudioClip { name = name, length = lengthSeconds };
        }
    }

    /// <summary>Keeps what is set on it. After Play it counts as playing until the clip's length
    /// has passed in game time (Time.time), or for good when it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public float maxDistance { get; set; } = 500f;

        bool m_Playing;
        float m_StartTime;

        float Length { get { return clip != null ? clip.length : 0f; } }

        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || Time.time - m_StartTime < Length); }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        /// <summary>One-shots overlap the main clip and are not tracked.</summary>
        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Exposed parameters are a name-to-value table.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Floats.TryGetValue(name, out value);
        }
    }
}
