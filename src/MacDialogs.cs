/*
 * Shows a minimal IMGUI file dialog with a folder field and a file-name field, then opens or
 * creates a .txt file and passes its stream to a callback. OpenFile or SaveFile arms the dialog,
 * OnGUI draws it every frame while it is armed, and the action or Cancel button calls _Proccess,
 * which disarms it and drops the callback. The folder persists in PlayerPrefs, and a status line
 * shows the result for three seconds.
 */
using UnityEngine;
using System.IO;
using System;

public class MacDialogs : MonoBehaviour {
    public enum DialogStatus {
        None,
        Save,
        Open
    }

    public const string MAC_STORE_PATH = "mac_store_path";

    private static MacDialogs _instance;
    private DialogStatus _dialogStatus;
    private bool _openning;
    private string _state = string.Empty;
    private Action<FileStream> _cb;
    private float _hideTime;

    public string _path = string.Empty;
    public string _fileName = string.Empty;

    public static MacDialogs Instance {
        get {
            if(!_instance) {
                // Created on first access and kept across scene loads.
                _instance = new GameObject("MacDialogs").AddComponent<MacDialogs>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    void Awake() {
        _path = PlayerPrefs.GetString(MAC_STORE_PATH, Application.dataPath);
    }

    public void OpenFile(Action<FileStream> cb) {
        _dialogStatus = DialogStatus.Open;
        // Calling again before the dialog is handled replaces the pending callback.
        _cb = cb;
    }

    public void SaveFile(Action<FileStream> cb) {
        _dialogStatus = DialogStatus.Save;
        _cb = cb;
    }

    void OnGUI() {
        if(_dialogStatus != DialogStatus.None) {
            _path = GUI.TextField(new Rect(10, 70, 500, 40), _path);
            _fileName = GUI.TextField(new Rect(10, 130, 500, 40), _fileName);

            // GUI.changed reacts to either field, so the path is also stored when only the file
            // name changes.
            if(GUI.changed) {
                PlayerPrefs.SetString(MAC_STORE_PATH, _path);
            }

            if(GUI.Button(new Rect(10, 190, 100, 40), _dialogStatus == DialogStatus.Open ? "Open" : "Save")) {
                _Proccess(_dialogStatus);
            }

            if(GUI.Button(new Rect(130, 190, 100, 40), "Cancel")) {
                _Proccess(DialogStatus.None);
            }
        }

        if(_dialogStatus != DialogStatus.None || Time.time < _hideTime) {
            GUI.TextArea(new Rect(10, 10, 500, 40), _state);
        }
    }

    private void _Proccess(DialogStatus status) {
        if(status == DialogStatus.Open) {
            try {
                // ".txt" is always appended; the stream is not closed here, so the callback owns
                // it.
                string filePath = System.IO.Path.Combine(_path, _fileName + ".txt");
                FileStream fs = File.Open(filePath, FileMode.Open);
                if(_cb != null) {
                    _cb(fs);
                }
                _state = "File Successfully Opened";
            } catch(Exception e) {
                // Exceptions thrown by the callback also end up in the status line.
                _state = e.Message;
            }
        }

        if(status == DialogStatus.Save) {
            try {
                string filePath = System.IO.Path.Combine(_path, _fileName + ".txt");
                // FileMode.Create truncates an existing file.
                FileStream fs = File.Open(filePath, FileMode.Create);
                if(_cb != null) {
                    _cb(fs);
                }
                _state = "File Successfully Saved";
            } catch(Exception e) {
                _state = e.Message;
            }
        }

        // Cancel sets the hide time to 0, which hides the status line at once.
        _hideTime = status != DialogStatus.None ? Time.time + 3 : 0;
        _dialogStatus = DialogStatus.None;
        _cb = null;
    }
}
