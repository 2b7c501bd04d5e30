// Stand-in for NGUI's UISpriteData: one sprite of an atlas, by name and size.
[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;

    public UISpriteData() { }
    public UISpriteData(string name, int width, int height) { this.name = name; this.width = width; this.height = height; }
}
