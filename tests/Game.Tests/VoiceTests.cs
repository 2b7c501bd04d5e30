// With voice on in the options, the menu's Recorder listens to the microphone, cuts a word
// said between silences, and the cat's Repeater plays it back distorted; silence, or a word said
// while voice is off, gives nothing to repeat.
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class VoiceTests
    {
        /// <summary>A mono 8 kHz WAV of two words, 1.5-second tones of amplitude 0.5, from 1.5 s and from 5 s, with silence around them.</summary>
        static string WordBetweenSilences()
        {
            const int rate = 8000;
            var path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".wav");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var w = new BinaryWriter(File.Create(path)))
            {
                int frames = rate * 7;
                w.Write("RIFF".ToCharArray()); w.Write(36 + frames * 2); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(frames * 2);
                for (int i = 0; i < frames; i++)
                    w.Write((short)(i >= rate * 3 / 2 && i < rate * 3 || i >= rate * 5 && i < rate * 13 / 2 ? 16383 * Math.Sin(2 * Math.PI * 440 * i / rate) : 0));
            }
            return path;
        }

        [Fact]
        public void ASpokenWord_IsCutAndPlayedBackDistorted_SilenceIsNot()
        {
            var wav = WordBetweenSilences();
            try
            {
                using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
                {
                    run.Frames(120);
                    Assert.True(SoundUtil.Instance.IsVoiceEnabled());
                    Assert.Null(PlayerHost.Find("CatVoice").audio.LastPlayed);

                    // Voice off in the options while the first word is said, on again before the second.
                    Environment.SetEnvironmentVariable(Microphone.WavVariable, wav);
                    run.Restart(ApplicationUtil.MENU_LEVEL);
                    run.Frames(2);
                    run.Do("click OptionsButton");
                    run.Frames(20);
                    run.Do("click VoiceButton");
                    run.Frames(110);
                    var voice = PlayerHost.Find("CatVoice").audio;
                    Assert.Null(voice.LastPlayed);
                    run.Do("click VoiceButton");
                    run.Frames(90);

                    Assert.True(voice.isPlaying);
                    var word = voice.LastPlayed;
                    Assert.Single(voice.Played);
                    Assert.InRange(word.length, 1.2f, 1.5f);
                    var samples = new float[word.samples];
                    word.GetData(samples, 0);
                    Assert.InRange(samples.Max(), 0.8f, 1f);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable(Microphone.WavVariable, null);
                File.Delete(wav);
            }
        }
    }
}
