// Stand-in for Unity's AudioSource, AudioClip and AudioListener: silent; a source plays by clip length in real (unscaled) time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        private AudioClip clipValue;
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float playTime;
        [NonSerialized] private List<float> oneShots;

        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public AudioClip clip
        {
            get { return clipValue; }
            set
            {
                clipValue = value;
                playing = false;
                paused = false;
                playTime = 0f;
            }
        }

        public float time
        {
            get { return playTime; }
            set { playTime = clipValue == null ? 0f : Mathf.Clamp(value, 0f, clipValue.length); }
        }

        public bool isPlaying
        {
            get { return playing || (oneShots != null && oneShots.Count > 0); }
        }

        public void Play()
        {
            if (clipValue == null)
            {
                return;
            }
            if (playing)
            {
                playTime = 0f;
            }
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            playTime = 0f;
            if (oneShots != null)
            {
                oneShots.Clear();
            }
        }

        public void Pause()
        {
            if (playing)
            {
                playing = false;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                playing = true;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            if (oneShots == null)
            {
                oneShots = new List<float>();
            }
            oneShots.Add(clip.length);
        }

        protected internal override void EngineEnable()
        {
            if (playOnAwake && clipValue != null)
            {
                Play();
            }
        }

        protected internal override void EngineDisable()
        {
            Stop();
        }

        protected internal override void EngineFrame()
        {
            float dt = Time.unscaledDeltaTime;
            if (oneShots != null)
            {
                for (int i = oneShots.Count - 1; i >= 0; i--)
                {
                    oneShots[i] -= dt;
                    if (oneShots[i] <= 0f)
                    {
                        oneShots.RemoveAt(i);
                    }
                }
            }
            if (!playing)
            {
                return;
            }
            if (clipValue == null)
            {
                Stop();
                return;
            }
            // Playback here always advances one second of clip per unscaled second, since this
            // stub has no pitch; in Unity a source's pitch changes that rate.
            playTime += dt;
            float length = clipValue.length;
            if (playTime >= length)
            {
                if (loop && length > 0f)
                {
                    playTime %= length;
                }
                else
                {
                    playing = false;
                    playTime = 0f;
                }
            }
        }
    }
}
