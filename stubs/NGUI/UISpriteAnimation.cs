// Stand-in for NGUI's UISpriteAnimation: steps its sprite through the atlas sprites whose names start with a prefix.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Steps the sibling UISprite through its atlas's sprite names that start with the prefix, sorted
/// ordinally, one name per 1/FPS seconds of scaled time; Reset rewinds to the first name and
/// resizes the sprite to it.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] protected int mFPS = 30;
    [SerializeField] protected string mPrefix = "";
    [SerializeField] protected bool mLoop = true;

    [System.NonSerialized] List<string> mSpriteNames = new List<string>();
    [System.NonSerialized] int mIndex;
    [System.NonSerialized] float mDelta;
    [System.NonSerialized] bool mActive = true;

    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
    public string namePrefix { get { return mPrefix; } set { mPrefix = value; RebuildSpriteList(); } }
    public bool loop { get { return mLoop; } set { mLoop = value; } }
    public bool isPlaying { get { return mActive; } }

    void Start() { RebuildSpriteList(); }

    void Update()
    {
        if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / mFPS;
        while (mDelta >= rate && mActive)
        {
            mDelta -= rate;
            if (++mIndex >= mSpriteNames.Count)
            {
                mIndex = 0;
                mActive = mLoop;
            }
        }
        // A finished animation stays on its last frame.
        var sprite = GetComponent<UISprite>();
        if (mActive && sprite != null) sprite.spriteName = mSpriteNames[mIndex];
    }

    public void RebuildSpriteList()
    {
        mSpriteNames = new List<string>();
        var sprite = GetComponent<UISprite>();
        if (sprite == null || sprite.atlas == null) return;
        foreach (var s in sprite.atlas.spriteList)
            if (s != null && (string.IsNullOrEmpty(mPrefix) || s.name.StartsWith(mPrefix))) mSpriteNames.Add(s.name);
        mSpriteNames.Sort(string.CompareOrdinal);
    }

    /// <summary>Plays again from the first frame.</summary>
    public void Reset()
    {
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        var sprite = GetComponent<UISprite>();
        if (sprite != null && mSpriteNames.Count > 0)
        {
            sprite.spriteName = mSpriteNames[0];
            sprite.MakePixelPerfect();
        }
    }
}
