// Stand-in for NGUI's UIFont: a bitmap font that labels may use (the glyphs are blank).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
