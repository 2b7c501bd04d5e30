// Stand-in for the Unity Standard Assets image effect AntialiasingAsPostEffect: a camera script that
// draws nothing here; it keeps only what the scripts call.
using UnityEngine;

public class AntialiasingAsPostEffect : MonoBehaviour
{
    /// <summary>The effect needs no shaders here: always supported.</summary>
    public bool CheckResources() { return true; }
}
