/// <summary>
/// One loud stretch of the looping microphone clip, as sample offsets into it. Recorder opens it
/// on a loud window and extends it while the windows stay loud; Repeater cuts it out of the clip.
/// When the stretch runs past the end of the clip into its start again, transfer is set and the
/// stretch is joined from startOffset to totalSamples and from 0 to endOffset.
/// </summary>
public class Record
{
    public int startOffset;
    public int endOffset;
    public int totalSamples;
    public bool transfer;

    private int _frequency;

    public Record(int offset, int maxFreq, int totalSamples)
    {
        startOffset = offset;
        endOffset = offset;
        _frequency = maxFreq;
        this.totalSamples = totalSamples;
    }

    /// <summary>
    /// Takes the offset of the next analysed window. A loud window extends the record to it and
    /// the record goes on; a quiet one ends it. The record also ends when it would wrap past its
    /// own start, since the clip holds only one loop.
    /// </summary>
    public bool AddOffset(int offset, bool loud)
    {
        if (!loud)
        {
            return false;
        }

        bool wraps = offset < endOffset;
        if ((transfer && wraps) || ((transfer || wraps) && offset >= startOffset))
        {
            return false;
        }

        transfer = transfer || wraps;
        endOffset = offset;
        return true;
    }

    /// <summary>
    /// A record plays only if a loud window followed the one that opened it.
    /// </summary>
    public bool ShouldPlay()
    {
        return GetSamplesCount() > 0;
    }

    public int GetSamplesCount()
    {
        return transfer ? totalSamples - startOffset + endOffset : endOffset - startOffset;
    }

    /// <summary>
    /// Seconds from offset a to offset b, going round the end of the clip when b is before a.
    /// </summary>
    public float CalcTimeBetween(int a, int b)
    {
        int samples = b >= a ? b - a : totalSamples - a + b;
        return (float)samples / _frequency;
    }
}
