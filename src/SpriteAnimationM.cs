/*
 * Cycles a mesh through material frames at frameRate. Frames are picked from elapsed time, so
 * playback does not depend on the number of Updates.
 */
using UnityEngine;

public class SpriteAnimationM : MonoBehaviour
{
    public float frameRate = 10;
    public MeshRenderer meshRenderer;
    public Material[] framesM;
    
    private float _startTime;

    private void Start()
    {
        // A random start of up to one second back keeps several instances out of step.
        _startTime = Time.time - Random.value;
        if (!meshRenderer)
        {
            meshRenderer = GetComponentInChildren<MeshRenderer>();
        }
    }

    private void Update() 
    {
        // At rate 10 after 2.35 s, frame 23 mod 4 materials gives index 3.
        int index = ((int)((Time.time - _startTime) * frameRate)) % framesM.Length;
        
        meshRenderer.material = framesM[index];
    }
}
