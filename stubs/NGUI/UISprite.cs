// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } } }

    public string spriteName
    {
        get { return mSpriteName; }
        set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } }
    }

    /// <summary>Takes the size of the sprite in the atlas, when the atlas knows it.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        var data = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (data != null && data.width > 0 && data.height > 0) SetDimensions(data.width, data.height);
    }
}
