// Stand-in for the Unity engine's Microphone. There is no sound device: a recording is a clip that
// fills with what the default device hears as the game's clock runs. It hears silence, or, where the
// environment variable MICROPHONE_WAV names a WAV file (PCM or float, any rate and channels), that
// file, played once from the first recording on and silence after its end.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Microphone
    {
        public const string WavVariable = "MICROPHONE_WAV";

        class Recording { public AudioClip clip; public bool loop; public float start; public long fed; }

        static readonly Dictionary<string, Recording> _recordings = new Dictionary<string, Recording>();
        static float[] _heard;
        static int _heardRate;
        static float _heardSince = -1f;

        /// <summary>The frequencies the device records at: the file's rate, or 0 and 0 (any) when it hears silence.</summary>
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            Hear();
            minFreq = maxFreq = _heard != null ? _heardRate : 0;
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (lengthSec <= 0 || frequency <= 0) { Debug.LogError("Microphone.Start: length and frequency must be positive."); return null; }
            Hear();
            if (_heardSince < 0f) _heardSince = Time.realtimeSinceStartup;
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false, false);
            _recordings[deviceName ?? ""] = new Recording { clip = clip, loop = loop, start = Time.realtimeSinceStartup };
            return clip;
        }

        public static void End(string deviceName) { Feed(); _recordings.Remove(deviceName ?? ""); }

        /// <summary>Writes what each recording has heard since the last frame into its clip (the engine calls this each frame).</summary>
        internal static void Feed()
        {
            foreach (var r in _recordings.Values)
            {
                var clip = r.clip;
                long upTo = (long)((Time.realtimeSinceStartup - r.start) * clip.frequency);
                if (!r.loop) upTo = Math.Min(upTo, clip.samples);
                long from = Math.Max(r.fed, upTo - clip.samples);
                if (upTo <= from) continue;
                var chunk = new float[upTo - from];
                if (_heard != null)
                {
                    double offset = (r.start - _heardSince) * _heardRate;
                    for (int i = 0; i < chunk.Length; i++)
                    {
                        long k = (long)(offset + (double)(from + i) * _heardRate / clip.frequency);
                        if (k >= 0 && k < _heard.Length) chunk[i] = _heard[k];
                    }
                }
                clip.SetData(chunk, (int)(from % clip.samples));
                r.fed = upTo;
            }
        }

        /// <summary>Reads the file that MICROPHONE_WAV names, once; its channels are mixed to one.</summary>
        static void Hear()
        {
            string path = Environment.GetEnvironmentVariable(WavVariable);
            if (_heard != null || string.IsNullOrEmpty(path)) return;
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(path)))
                {
                    if (new string(reader.ReadChars(4)) != "RIFF") throw new InvalidDataException("not a RIFF file");
                    reader.ReadInt32();
                    if (new string(reader.ReadChars(4)) != "WAVE") throw new InvalidDataException("not a WAVE file");
                    int format = 0, channels = 0, rate = 0, bits = 0;
                    while (true)
                    {
                        string id = new string(reader.ReadChars(4));
                        int size = reader.ReadInt32();
                        if (id == "fmt ")
                        {
                            format = reader.ReadInt16();
                            channels = reader.ReadInt16();
                            rate = reader.ReadInt32();
                            reader.ReadBytes(6);
                            bits = reader.ReadInt16();
                            reader.ReadBytes(size - 16);
                        }
                        else if (id == "data")
                        {
                            if (format == -2) format = bits == 32 ? 3 : 1; // WAVE_FORMAT_EXTENSIBLE: PCM or float, by its width
                            if (channels <= 0 || rate <= 0 || !(format == 1 && bits % 8 == 0 && bits <= 32 || format == 3 && bits == 32))
                                throw new InvalidDataException("not PCM or float samples");
                            int width = bits / 8, frames = size / (width * channels);
                            var samples = new float[frames];
                            for (int f = 0; f < frames; f++)
                            {
                                float sum = 0f;
                                for (int c = 0; c < channels; c++) sum += Sample(reader, format, width);
                                samples[f] = sum / channels;
                            }
                            _heard = samples;
                            _heardRate = rate;
                            return;
                        }
                        else reader.ReadBytes(size + (size & 1));
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Microphone: cannot hear " + path + ": " + e.Message);
                _heard = null;
            }
        }

        static float Sample(BinaryReader reader, int format, int width)
        {
            if (format == 3) return reader.ReadSingle();
            if (width == 1) return (reader.ReadByte() - 128) / 128f;
            int value = 0;
            for (int b = 0; b < width; b++) value |= reader.ReadByte() << (8 * b + 32 - 8 * width);
            return value / 2147483648f;
        }

        internal static void ResetDevices() { _recordings.Clear(); _heard = null; _heardSince = -1f; }
    }
}
