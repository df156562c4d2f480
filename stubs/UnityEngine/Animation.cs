// Stand-in for UnityEngine.Animator, Animation, AudioSource and AudioClip (Unity engine): parameters,
// the clip asked for and the playing state are kept; nothing is animated and no sound is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private readonly HashSet<int> _triggers = new HashSet<int>();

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

        public float GetFloat(int id) => _parameters.TryGetValue(id, out var v) ? (float)v : 0f;

        public void SetFloat(int id, float value) => _parameters[id] = value;

        public void SetBool(int id, bool value) => _parameters[id] = value;

        public void SetInteger(int id, int value) => _parameters[id] = value;

        public void SetTrigger(int id) => _triggers.Add(id);

        public void ResetTrigger(int id) => _triggers.Remove(id);
    }

    public sealed class Animation : Behaviour
    {
        private string _playing;

        public bool Play(string animation)
        {
            _playing = animation;
            return true;
        }

        public void CrossFade(string animation)
        {
            _playing = animation;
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
