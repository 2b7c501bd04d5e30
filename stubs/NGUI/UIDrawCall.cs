// Stand-in for NGUI's UIDrawCall: only its Clipping kinds, which panels use; nothing is drawn.
public class UIDrawCall
{
    public enum Clipping { None = 0, AlphaClip = 2, SoftClip = 3, ConstrainButDontClip = 4 }
}
