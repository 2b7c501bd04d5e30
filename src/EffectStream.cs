/*
 * Runs a sample buffer through every enabled BaseSoundEffect on the same object, in component
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectStream : MonoBehaviour {

    List<BaseSoundEffect> _effects;

    private void Awake() {
        _effects = new List<BaseSoundEffect>(GetComponents<BaseSoundEffect>());
        InitEffects();
    }

    public void InitEffects() {
        _effects.ForEach(e => e.Init());
    }

    public void Process(float[] buffer, int channels, int offset, int count) {
        int blockSize = count;
        _effects.FindAll(e => e.enabled).ForEach(e => e.Block(blockSize));

        // For stereo the extra i++ makes i count floats, so count is the buffer length in floats;
        // for mono, left is copied into right and only left is written back.
        for (int i=0;i<blockSize;i++) {
            float left = buffer[offset];
            float right = left;
            if (channels == 2) {
                right = buffer[offset + 1];
                i++;
            }
            _effects.FindAll(e => e.enabled).ForEach(e => e.OnSample(ref left, ref right));
            buffer[offset++] = left;
            if (channels == 2) {
                buffer[offset++] = right;
            }
        }
    }

}
