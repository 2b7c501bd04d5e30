/*
 * Shows average frames per second in the top-right corner. Each frame adds timeScale divided by
 * frame time. Every updateInterval seconds the sum is divided by the frame count, shown, and
 * reset.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;
    private float accum = 0f;
    private int frames = 0;
    private float timeleft;

    private string _guiText = string.Empty;
    
    private void Start ()
    {
        timeleft = updateInterval;
    }

    private void Update ()
    {
        timeleft -= Time.deltaTime;
        // At a steady 60 FPS each frame adds 60. About 30 frames in 0.5 s give 1800 / 30 = 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Until the first interval ends, the label is empty.
        if (timeleft <= 0.0)
        {

            float fps = accum / frames;
            string format = string.Format("{0:F2} FPS", fps);
            _guiText = format;

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(Screen.width - 120, 20, 200, 40), _guiText);
    }
}
