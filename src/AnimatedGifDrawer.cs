/*
 * Cycles through a list of textures, centred on screen, as an immediate-mode GUI animation. The
 * object survives one scene load and destroys itself once the next level has finished loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedGifDrawer : MonoBehaviour
{
    public string loadingGifPath;
    public float speed = 1;
    public List<Texture2D> gifFrames = new List<Texture2D>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnLevelWasLoaded()
    {
        Destroy(gameObject);
    }

    void OnGUI()
    {
        // The frame index is the rendered frame count scaled by speed, wrapped by the list length;
        // e.g. speed 0.5 at frame 7 gives index 3.
        Texture2D t = gifFrames[((int)((float)Time.frameCount * speed)) % gifFrames.Count];

        float width = t.width;
        float height = t.height;
        GUI.DrawTexture(new Rect((Screen.width - width) * 0.5f, (Screen.height - height) * 0.5f, width, height), t);
    }

}
