// Stand-in for the Unity engine (audio: sources, clips, mixer): written for this project from its callers; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private float vol = 1f;
        private float pit = 1f;

        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public List<AudioClip> played { get; } = new List<AudioClip>();

        public float volume
        {
            get => vol;
            set => vol = Mathf.Clamp01(value);
        }

        public float pitch
        {
            get => pit;
            set => pit = Mathf.Clamp(value, -3f, 3f);
        }

        public void Play()
        {
            if (clip != null)
            {
                isPlaying = true;
                played.Add(clip);
                Host.Sounds.Add(clip);
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                played.Add(clip);
                Host.Sounds.Add(clip);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true is always returned; Unity returns false when the mixer
        /// exposes no parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
