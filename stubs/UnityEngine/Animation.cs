// Stand-in for UnityEngine.Animator, Animation, AudioSource and AudioClip (Unity engine): float parameters,
// the audio clip and its playing state are kept; nothing is animated and no sound is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public static int StringToHash(string name)
        {
            // FNV-1a over the name, as a stable stand-in for Unity's hash.
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : 0f;

        public void SetFloat(int id, float value) => _floats[id] = value;

        public void SetBool(int id, bool value)
        {
        }

        public void SetInteger(int id, int value)
        {
        }

        public void SetTrigger(int id)
        {
        }

        public void ResetTrigger(int id)
        {
        }
    }

    public sealed class Animation : Behaviour
    {
        public bool Play(string animation)
        {
            return true;
        }

        public void CrossFade(string animation)
        {
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        private float _playStart;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        /// <summary>Playing from Play() until the clip's length has passed on the loop's clock (always, when looping).</summary>
        public bool isPlaying { get; private set; }

        public float time
        {
            get
            {
                if (!isPlaying || clip == null)
                {
                    return 0f;
                }
                float t = Time.unscaledTime - _playStart;
                if (clip.length > 0f && t >= clip.length)
                {
                    if (!loop)
                    {
                        isPlaying = false;
                        return 0f;
                    }
                    t %= clip.length;
                }
                return t;
            }
        }

        public void Play()
        {
            isPlaying = clip != null;
            _playStart = Time.unscaledTime;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
