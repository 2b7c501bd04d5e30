/*
 * Shows an existing object as a green-tinted ghost at a fixed pose, hidden until Init, and
 * optionally kept on Destroy.
 */
using UnityEngine;

public class FUIPhantom : FUIObject {
    private Vector3 _position;
    private Quaternion _rotation;
    private string mClipName;
    private bool _notDestroyOnExit;

    public FUIPhantom(GameObject instance, Vector3 position, Quaternion rotation, bool notDestroyOnExit = false) {
        gameObject = instance;
        _position = position;
        _rotation = rotation;
        mClipName = "FUIPhantom";
        _notDestroyOnExit = notDestroyOnExit;

        NGUITools.SetActive(gameObject, false);
    }

    public override void Init() {
        // The pose is applied before activation, so the object appears directly in place.
        gameObject.transform.position = _position;
        gameObject.transform.rotation = _rotation;
        base.Init();

        MeshRenderer[] renders = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer item in renders) {
            // Accessing material gives each renderer its own material instance, which is tinted to
            // (0.5, 1, 0.5).
            item.material.color = new Color(.5f, 1, .5f);
        }
    }

    public override void Destroy() {
        // With notDestroyOnExit set, the object stays in the scene.
        if (!_notDestroyOnExit) {
            base.Destroy();
        }
    }
}
