// Stand-in for NGUI's UITexture: a widget showing a texture through its material.
public class UITexture : UIBasicSprite
{
}
