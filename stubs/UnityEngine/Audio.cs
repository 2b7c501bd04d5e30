// Stand-in for the Unity engine's audio: AudioSource, AudioClip and AudioListener (the microphone is in
// Microphone.cs). Nothing is heard; a source knows what it plays and for how long, a clip keeps its sample data.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int _samples = 44100, _channels = 1, _frequency = 44100;
        float _length = -1f;
        float[] _data;

        /// <summary>A blank clip of one second (missing art); the player may set its length.</summary>
        public AudioClip() { }

        /// <summary>Seconds: the samples at the frequency, unless the player set it.</summary>
        public float length
        {
            get { return _length >= 0f ? _length : _frequency > 0 ? (float)_samples / _frequency : 0f; }
            set { _length = value; }
        }

        public int samples { get { return _samples; } }
        public int channels { get { return _channels; } }
        public int frequency { get { return _frequency; } }
        public bool isReadyToPlay { get { return true; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("AudioClip.Create: length, channels and frequency must be positive.");
            return new AudioClip { name = name, _samples = lengthSamples, _channels = channels, _frequency = frequency };
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, false, stream);
        }

        float[] Data { get { return _data ?? (_data = new float[_samples * _channels]); } }

        /// <summary>Copies data.Length values from sample frame offsetSamples on, going round past the end.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            var d = Data;
            if (d.Length == 0 || data == null) return false;
            int start = ((offsetSamples * _channels) % d.Length + d.Length) % d.Length;
            for (int i = 0; i < data.Length; i++) data[i] = d[(start + i) % d.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            var d = Data;
            if (d.Length == 0 || data == null) return false;
            int start = ((offsetSamples * _channels) % d.Length + d.Length) % d.Length;
            for (int i = 0; i < data.Length && i < d.Length; i++) d[(start + i) % d.Length] = data[i];
            return true;
        }

        internal override Object CloneAsset()
        {
            var copy = (AudioClip)base.CloneAsset();
            if (_data != null) copy._data = (float[])_data.Clone();
            return copy;
        }
    }

    /// <summary>
    /// Plays in game time without time scale, as audio does. Played lists every clip that Play or
    /// PlayOneShot started here, in order, so a test can see what was played.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        public int priority = 128;

        [NonSerialized] bool _playing, _paused, _touched;
        [NonSerialized] float _time, _delay;
        [NonSerialized] int _activeFrame = -10;
        [NonSerialized] List<AudioClip> _played = new List<AudioClip>();

        public ReadOnlyCollection<AudioClip> Played { get { return _played.AsReadOnly(); } }

        public AudioClip LastPlayed { get { return _played.Count > 0 ? _played[_played.Count - 1] : null; } }

        /// <summary>True while Play's clip lasts (during a delay too), for ever when looping; not for one-shots.</summary>
        public bool isPlaying { get { return _playing && !_paused && clip != null && (loop || _delay > 0f || _time < clip.length); } }

        public float time
        {
            get { return _time; }
            set { _time = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; }
        }

        public void Play() { PlayDelayed(0f); }

        /// <summary>The delay is in samples at 44.1 kHz.</summary>
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

        public void PlayDelayed(float delay)
        {
            _touched = true;
            _playing = clip != null;
            _paused = false;
            _time = 0f;
            _delay = Mathf.Max(0f, delay);
            if (clip != null) _played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) _played.Add(clip);
        }

        public void Stop() { _touched = true; _playing = _paused = false; _time = _delay = 0f; }

        public void Pause() { _touched = true; if (_playing) _paused = true; }

        public void UnPause() { _paused = false; }

        // Each frame: playOnAwake on the first frame after activation (unless a script already played or
        // stopped it), then the time of what plays; a clip that is not looping stops at its end.
        internal override void EngineUpdate()
        {
            bool fresh = _activeFrame != Time.frameCount - 1;
            _activeFrame = enabled ? Time.frameCount : -10;
            if (!enabled) { _playing = false; return; }
            if (fresh && !_touched)
            {
                _playing = false;
                if (playOnAwake && clip != null) Play();
            }
            _touched = false;
            if (!_playing || _paused || AudioListener.pause) return;
            float dt = Time.unscaledDeltaTime;
            if (_delay > 0f)
            {
                _delay -= dt;
                if (_delay > 0f) return;
                dt = -_delay;
                _delay = 0f;
            }
            if (clip == null) { _playing = false; return; }
            _time += dt * Mathf.Abs(pitch);
            float length = clip.length;
            if (_time < length) return;
            if (loop) _time = length > 0f ? _time % length : 0f;
            else { _playing = false; _time = 0f; }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        static float _volume = 1f;

        public static float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

        /// <summary>While true, no source's time moves.</summary>
        public static bool pause { get; set; }

        internal static void ResetStatic() { _volume = 1f; pause = false; }
    }
}
