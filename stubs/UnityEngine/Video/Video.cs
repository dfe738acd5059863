// Stand-in for the Unity engine (UI/audio/video): UnityEngine.Video (VideoPlayer, VideoClip); nothing is shown, playback only runs in game time and finishes.
using System;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        /// <summary>Seconds; the host sets it. 0 (unset) finishes on the next frame.</summary>
        public double length { get; set; }
    }

    /// <summary>After Play, once the clip's length has passed in game time, it stops.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event ErrorEventHandler errorReceived;

        public VideoClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isPrepared { get; private set; }

        int m_Run;              // bumped on every Play/Pause/Stop so older schedules do nothing
        float m_EndTime;
        float m_Remaining = -1f;  // time left when paused, -1 when not paused

        float Length { get { return clip != null ? (float)clip.length : 0f; } }

        public void Prepare()
        {
            if (isPrepared) return;
            isPrepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            if (isPlaying) return;
            Prepare();
            float seconds = m_Remaining >= 0f ? m_Remaining : Length;
            m_Remaining = -1f;
            isPlaying = true;
            isPaused = false;
            started?.Invoke(this);
            Run(seconds);
        }

        void Run(float seconds)
        {
            int run = ++m_Run;
            m_EndTime = Time.time + seconds;
            Host.Schedule(seconds, () => Finish(run));
        }

        void Finish(int run)
        {
            if (this == null || run != m_Run || !isPlaying) return;
            isPlaying = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            m_Run++;
            m_Remaining = Mathf.Max(0f, m_EndTime - Time.time);
            isPlaying = false;
            isPaused = true;
        }

        public void Stop()
        {
            m_Run++;
            m_Remaining = -1f;
            isPlaying = false;
            isPaused = false;
            isPrepared = false;
        }
    }
}
