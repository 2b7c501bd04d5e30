/*
 * Base for per-sample effects: Start sets default rates and calls Init once, and OnSample reruns
 * Init before the next sample whenever sliderChanged is set, then hands the pair to Sample.
 */
using UnityEngine;

public abstract class BaseSoundEffect : MonoBehaviour {
    public float SampleRate {
        get;
        set;
    }
    public float Tempo {
        get;
        set;
    }

    public bool sliderChanged = false;

    void Start() {
        SampleRate = 44100;
        Tempo = 120;
        Init();
    }

    public virtual void Init() {}

    public virtual void Block(int samplesblock) {}

    public void OnSample(ref float left, ref float right) {
        if (sliderChanged) {
            Init();
            sliderChanged = false;
        }
        Sample(ref left, ref right);
    }

    protected abstract void Sample(ref float spl0, ref float spl1);

}
