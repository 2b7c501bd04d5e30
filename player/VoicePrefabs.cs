// The menu's voice repeat, for the player's scene registry: the Recorder that listens to the
// microphone, and the cat's voice that repeats each word it cuts, distorted.
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static class VoicePrefabs
    {
        /// <summary>The Recorder with its one Repeater: an audio source whose EffectStream runs the BadBussMojo
        /// saturation over the cut before it plays, half a second after the word.</summary>
        public static void Voice()
        {
            var repeater = new GameObject("CatVoice", typeof(AudioSource));
            repeater.audio.playOnAwake = false;
            Ui.Set(repeater.AddComponent<BadBussMojo>(), "ModA", 100f, "ModB", 100f);
            repeater.AddComponent<EffectStream>();
            Ui.Set(repeater.AddComponent<Repeater>(), "IsEnabled", true, "Delay", 0.5f);

            var recorder = new GameObject("Recorder").AddComponent<Recorder>();
            recorder.repeaters = new List<Repeater> { repeater.GetComponent<Repeater>() };
        }
    }
}
