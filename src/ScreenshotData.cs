/// <summary>
/// Holds one encoded screenshot image with its name and pixel size; all values are set in the
/// constructor and are read-only outside it.
/// </summary>
public struct ScreenshotData
{
    public ScreenshotData(byte[] encodedScreenshot, string name, int width, int height)
        : this()
    {
        EncodedScreenshot = encodedScreenshot;
        Name = name;
        Width = width;
        Height = height;
    }

    public byte[] EncodedScreenshot { get; private set; }
    public string Name { get; private set; }
    public int Width { get; private set; }
    public int Height { get; private set; }
}
