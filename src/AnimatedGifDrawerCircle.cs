/*
 * Each GUI pass draws a background and a progress-bar texture centred on screen. The bar goes
 * through a cutoff material whose threshold follows the mouse's horizontal position.
 */
using UnityEngine;

public class AnimatedGifDrawerCircle : MonoBehaviour
{

    public Texture2D progressBar;
    public Texture2D background;
    public Material cutOffMaterial;

    void OnGUI()
    {
        float width = background.width;
        float height = background.height;
        Graphics.DrawTexture(new Rect((Screen.width - width) * 0.5f,(Screen.height - height) * 0.5f, width, height), background);

        width = progressBar.width;
        height = progressBar.height;
        // Mouse x maps linearly to 0..1 across the screen width, clamped; e.g. x=480 on a
        // 1920-wide screen sets _Cutoff to 0.25.
        cutOffMaterial.SetFloat("_Cutoff", Mathf.InverseLerp(0, Screen.width, Input.mousePosition.x));
        Graphics.DrawTexture(new Rect((Screen.width - width) * 0.5f, (Screen.height - height) * 0.5f, width, height), progressBar, cutOffMaterial);
    }

}
