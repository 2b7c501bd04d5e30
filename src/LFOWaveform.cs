/*
 * Enumerates two LFO waveform choices, Triangle and Single, numbered 0 and 1.
 */
using System;

public enum LFOWaveform
{
    Triangle,
    Single
}
