/*
 * Subscribes to SoundUtil volume broadcasts and applies each value to the object's first
 * AudioSource, or to all of its sources when multiSource is set.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class VolumeChangeListener : MonoBehaviour {
    public bool multiSource;

    void Awake()
    {
        SoundUtil.Instance.VolumeChange += OnVolumeChange;
    }

    void OnDestroy()
    {
        // Checked first so that teardown doesn't create SoundUtil through Instance.
        if(SoundUtil.InstanceIsNotNull())
            SoundUtil.Instance.VolumeChange -= OnVolumeChange;
    }

    public void OnVolumeChange(float volume) {
        audio.volume = Mathf.Clamp01(volume);
        if (multiSource) {
            foreach (var aud in GetComponents<AudioSource>()) {
                aud.volume = Mathf.Clamp01(volume);
            }
        }
    }
}
