/*
 * Watches a looping microphone clip and cuts loud passages out of it for repeaters to play. Update
 * keeps the microphone running only while no repeater is playing, and every timeInterval seconds
 * it hands a 1024-float window to AnalyzeRecord, which measures the window's level and feeds it to
 * a Record. When that Record reports an end, CutClip passes it to the next free Repeater in
 * rotation, and any repeater that starts playing discards the unfinished Record.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Recorder : MonoBehaviour
{
    public float                timeInterval = 0.125f;
    public bool                 record = true;
    public bool                 analyze = true;
    public AudioClip            recordedClip;

    private const int           MIN_DB_VALUE = 0;

    public int                  _recordDuration = 30;
    private int                 _currentRepeaterIndex;
    public Record               currentRecord;
    public List<Repeater>       repeaters;
    private string              _lastDBValue = "stop";
    private string              _deviceName;
    private int                 _minFreq;
    private int                 _maxFreq;
    private float               _recordStartTime;
    private float               _freqWithChannels;
    private int                 _qSamples;
    private float[]             samplesArray;
    private float               _lastAnalzyTime;


    void Awake()
    {
        SoundUtil.Instance.VoiceOptionChange += OnVoiceOptionChange;
    }

    void OnDestroy()
    {
        if (SoundUtil.InstanceIsNotNull())
            SoundUtil.Instance.VoiceOptionChange -= OnVoiceOptionChange;
    }

    public void OnVoiceOptionChange(bool voiceEnabled)
    {
        if (voiceEnabled)
        {
            StartRecord();
        }
        else
        {
            StopRecord();
        }
    }

    public void StartRecord()
    {
        record = false;
        // The default device, at its highest frequency (0 means it takes any), into a looping clip.
        Microphone.GetDeviceCaps(_deviceName, out _minFreq, out _maxFreq);
        if (_maxFreq == 0)
            _maxFreq = 44100;
        recordedClip = Microphone.Start(_deviceName, true, _recordDuration, _maxFreq);
        _recordStartTime = Time.time;
        // Floats per second of audio, used to turn elapsed time into a read position.
        _freqWithChannels = recordedClip.frequency * recordedClip.channels;
        _qSamples = 1024;
        samplesArray = new float[_qSamples];
    }

    public void StopRecord()
    {
        record = false;
        recordedClip = null;
    }


    void Update()
    {
        analyze = repeaters.Find(x => x.IsClipPalying()) == null;

        // While record is set, the microphone is stopped as soon as a repeater plays and restarted
        // once none is playing.
        if (record)
        {
            if (!analyze && recordedClip)
            {
                Microphone.End(_deviceName);
                recordedClip = null;
            }
            else if (analyze && !recordedClip)
            {
                StartRecord();
            }
        }

        if (recordedClip)
        {
            // Keeps elapsed time within one pass of the looping clip, so positions stay inside it.
            if (Time.time > _recordStartTime + _recordDuration)
                _recordStartTime += _recordDuration;

            //anal every x sec
            if (Time.time > (_lastAnalzyTime + timeInterval))
            {
                //offset sample from last anal
                int offset = Mathf.RoundToInt((Time.time - _recordStartTime - timeInterval) * _freqWithChannels) - _qSamples;
                // The window start lags the write head by one interval plus the window: at 1.125 s
                // into the loop, 44100 Hz mono and an interval of 0.125, it is 44100 - 1024 =
                // 43076. The clamp keeps all 1024 floats inside the clip, and a result of 0 skips
                // analysis.
                offset = Mathf.Clamp(offset, 0, recordedClip.samples * recordedClip.channels - _qSamples);

                if (analyze && offset > 0)
                {
                    AnalyzeRecord(offset);
                }

                _lastAnalzyTime = Time.time;
            }
        }

        if (!analyze)
        {
            //current record have interrupt, cut it
            currentRecord = null;
            _lastDBValue = "stop";
        }
    }

    void AnalyzeRecord(int offset)
    {
        recordedClip.GetData(samplesArray, offset);
   
        DateTime microStart = DateTime.Now;
        
        float sum = 0;
        for (int i = 0; i < _qSamples; i++)
        {
            sum += samplesArray[i] * samplesArray[i];
        }

        float rmsValue = Mathf.Sqrt(sum / _qSamples);

        // Level in dB relative to an RMS of 0.1: 0.1 gives 0 dB and 0.2 about +6 dB; silence gives
        // -Infinity, which is floored to -160.
        float refValue = 0.1f;
        float dbValue = 20 * Mathf.Log10(rmsValue / refValue);

        if (dbValue < -160)
            dbValue = -160;

        TimeSpan micro = DateTime.Now - microStart;
        _lastDBValue = dbValue.ToString() + " " + micro.Milliseconds;

        // A Record starts only when the window is above 0 dB; after that, AddOffset decides, and a
        // false return ends the Record and sends it to CutClip.
        if (currentRecord == null)
        {
            //start clip here
            if (dbValue > 0)
            {
                currentRecord = new Record(offset, _maxFreq, recordedClip.samples);
            }
        }
        else if (!currentRecord.AddOffset(offset, dbValue > 0))
        {
            //cut
            CutClip(recordedClip, currentRecord);
            currentRecord = null;
        }
    }

    public void CutClip(AudioClip clip, Record recordInfo)
    {
        if (!recordInfo.ShouldPlay())
            return;

        Repeater nextRepeater = GetNextRepeater();

        if (nextRepeater)
        {
            nextRepeater.PlayCuttedClip(clip, recordInfo);
        }
    }

    public Repeater GetNextRepeater()
    {
        // Round robin over the repeaters that are free right now; the list is rebuilt on each
        // call, so the index wraps to 0 once it passes the current free count. Returns null when
        // none is free, and CutClip then drops the passage.
        Repeater[] free = repeaters.FindAll(x => x.CanPlayClipNow()).ToArray();

        if (free.Length > 0)
        {
            if (_currentRepeaterIndex > free.Length - 1)
                _currentRepeaterIndex = 0;

            Repeater ret = free[_currentRepeaterIndex];
            _currentRepeaterIndex += 1;

            return ret;
        }

        return null;
    }
}
