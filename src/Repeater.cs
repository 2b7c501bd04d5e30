/*
 * Plays cut microphone passages through its AudioSource. PlayCuttedClip copies the passage, runs
 * it through an EffectStream on the same object when one is present, builds a new clip and starts
 * it after Delay seconds. Update tracks the start and stop of playback, caches the state that
 * Recorder queries through IsClipPalying and CanPlayClipNow, and raises OnClipStateChange on each
 * change.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class Repeater : MonoBehaviour
{
    public event ClipStateChangeDelegate        OnClipStateChange;
    public event Func<bool>                     DisableCondition;
    public bool                                 IsEnabled;
    public float                                Delay;
    public bool                                 effectsEnabled = true;

    private bool                                _prevState;


    void Update()
    {
        bool isPlaying = audio.isPlaying;

        // Fires only on a change; on stop the clip is cleared first, so the event reports a length
        // of 0.
        if (_prevState != isPlaying)
        {
            if (!isPlaying)
            {
                audio.clip = null;
            }

            _prevState = isPlaying;

            if (null != OnClipStateChange)
                OnClipStateChange(isPlaying, audio.clip ? audio.clip.length : 0f);
        }
    }

    public bool IsClipPalying()
    {
        return IsEnabled && _prevState;
    }

    public bool CanPlayClipNow()
    {
        // DisableCondition, when subscribed, can veto new clips.
        return IsEnabled && !_prevState && (null == DisableCondition || !DisableCondition());
    }

    public void PlayCuttedClip(AudioClip original, Record recordInfo)
    {
        Debug.Log(name + " " + recordInfo.startOffset + " " + recordInfo.endOffset + " " + recordInfo.GetSamplesCount());
        float timeInterval = recordInfo.CalcTimeBetween(recordInfo.startOffset, recordInfo.endOffset);
        int sampleCount = recordInfo.GetSamplesCount();
        int channels = original.channels;
        GUILog.AddLine("recorder", name + " record duration = " + recordInfo.CalcTimeBetween(recordInfo.startOffset, recordInfo.endOffset));

        if (sampleCount > 0 && timeInterval > 1.0f)
        {
            float[] cuttedClip = new float[sampleCount * channels];

            if (!recordInfo.transfer)
            {
                original.GetData(cuttedClip, recordInfo.startOffset);
            }
            else
            {
                // transfer marks a passage that wrapped past the end of the looping clip, so it is
                // read in two parts: startOffset to totalSamples, then 0 to endOffset. With
                // totalSamples 1,323,000, start 1,300,000 and end 10,000, the parts hold 23,000
                // and 10,000 frames times channels.
                float[] start = new float[(recordInfo.totalSamples - recordInfo.startOffset) * channels];
                original.GetData(start, recordInfo.startOffset); //get data from start - end total

                float[] end = new float[recordInfo.endOffset * channels];
                original.GetData(end, 0); //get data from 0 - end position

                start.CopyTo(cuttedClip, 0);
                end.CopyTo(cuttedClip, start.Length);
            }


            DateTime microStart = DateTime.Now;

            EffectStream effBase = GetComponent<EffectStream>();

            if (effectsEnabled && effBase)
            {
                // Effects are reinitialised before each passage, and the full float length is
                // passed because Process steps through stereo pairs itself.
                effBase.InitEffects();
                effBase.Process(cuttedClip, channels, 0, cuttedClip.Length);
            }

            TimeSpan micro = DateTime.Now - microStart;
            GUILog.AddLine("rs", name + " proccess time = " + micro + " ; " + recordInfo.CalcTimeBetween(recordInfo.startOffset, recordInfo.endOffset));

            AudioClip newClip = AudioClip.Create("new_clip", sampleCount, channels, original.frequency, false ,false);
            newClip.SetData(cuttedClip, 0);

            audio.clip = newClip;
            StartCoroutine(_PlayCuttedClipCoroutine());
        }
    }

    IEnumerator _PlayCuttedClipCoroutine()
    {
        yield return new WaitForSeconds(Delay);
        audio.Play();
    }
}
