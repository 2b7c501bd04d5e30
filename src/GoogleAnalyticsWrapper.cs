/*
 * Keeps a single analytics object alive across scenes. The first instance survives scene loads,
 * clones the assigned GoogleAnalyticsV3 object as its child and starts a session; any later copy
 * destroys itself. The logging methods pass calls on to that clone, and helper methods build
 * error, social, level and options events from ConstGA strings.
 */
using System;
using UnityEngine;

public class GoogleAnalyticsWrapper : MonoBehaviour {
    public static GoogleAnalyticsWrapper instance;

    public GoogleAnalyticsV3 gav3;

    bool _initialized;

    void Awake() {
        if (instance) {
            DestroyImmediate(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
            instance = this;
            Inititalize();
        }
    }

    void OnApplicationQuit() {
        if (_initialized) {
            gav3.StopSession();
        }
    }

    public void Inititalize() {
        // gav3 starts as the assigned source object and is replaced by its clone, so this guard
        // stops the source from being cloned a second time.
        if (_initialized) {
            return;
        }

        gav3 = (Instantiate(gav3.gameObject) as GameObject).GetComponent<GoogleAnalyticsV3>();
        gav3.transform.parent = transform;
        _initialized = true;
        gav3.StartSession();
    }

    public void LogScreen(string title) {
        gav3.LogScreen(title);
	}

    public void LogEvent(string titleCat, string titleAction, string label = "", long value = 0) {
        gav3.LogEvent(titleCat, titleAction, label, value);
	}

    public void LogException(string type, string description, int code = 0, bool isFatal = false) {
        // A code of 0 is left out; type "store" with description "timeout" and code 5 gives
        // "description: timeout code: 5". That text is sent both as an exception and as an error
        // event, with the type as its action.
        string descr = (code == 0) ? String.Format("description: {0}", description) : String.Format("description: {0} code: {1}", description, code);
		
		LogException(type + " / " + descr, isFatal);
        LogEvent(ConstGA.CATEGORY_ERROR, type, descr);
	}

    public void LogException(string exceptionDescription, bool isFatal = false) {
        gav3.LogException(exceptionDescription, isFatal);
	}

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget = "") {
        LogEvent(socialNetwork, socialAction);
        // A null or empty target is sent as the text "null".
        gav3.LogSocial(socialNetwork, socialAction, string.IsNullOrEmpty(socialTarget) ? "null" : socialTarget);
	}

    public void SetOnTracker(Field fieldName, object value) {
        gav3.SetOnTracker(fieldName, value);
	}
	
    public void LogLevelEvent(Level lvl, bool isCompleted) {
        LogEvent(ConstGA.CATEGORY_LEVEL, isCompleted ? ConstGA.EVENT_LEVEL_COMPLETED : ConstGA.EVENT_LEVEL_FAILED, lvl.ID);
    }

	public void LogOptionsEvent(string action, bool on) {
        LogEvent(ConstGA.CATEGORY_OPTIONS, action, on ? ConstGA.LABEL_OPTIONS_ON : ConstGA.LABEL_OPTIONS_OFF);
	}
}
