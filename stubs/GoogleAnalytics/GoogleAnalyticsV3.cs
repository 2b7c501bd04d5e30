// Stand-in for the Google Analytics V3 plug-in for Unity (GoogleAnalyticsV3, Field). Nothing is
// sent anywhere: every hit is kept in GoogleAnalyticsV3.Hits, in order, for a test to read, and
// the tracker's fields in GoogleAnalyticsV3.TrackerFields.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A tracker field that can be set on the tracker, named by its parameter.</summary>
public class Field
{
    public Field(string parameter)
    {
        Parameter = parameter;
    }

    public string Parameter { get; private set; }

    public override string ToString() { return Parameter; }
}

/// <summary>One hit the tracker got. Fields that do not belong to the hit's type stay null or 0.</summary>
public class GoogleAnalyticsHit
{
    /// <summary>"session" (Action "start" or "end"), "screenview", "event", "exception" or "social".</summary>
    public string HitType;
    public string ScreenName;
    public string Category;
    public string Action;
    public string Label;
    public long Value;
    public string Description;
    public bool IsFatal;
    public string Network;
    public string Target;

    public override string ToString()
    {
        switch (HitType)
        {
            case "screenview": return "screenview " + ScreenName;
            case "event": return "event " + Category + "/" + Action + "/" + Label + "/" + Value;
            case "exception": return "exception " + Description + (IsFatal ? " (fatal)" : "");
            case "social": return "social " + Network + "/" + Action + "/" + Target;
            default: return HitType + " " + Action;
        }
    }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
    /// <summary>Every hit logged by any tracker, oldest first. Tests may read and clear it.</summary>
    public static readonly List<GoogleAnalyticsHit> Hits = new List<GoogleAnalyticsHit>();

    /// <summary>The values set with SetOnTracker, by the field's parameter.</summary>
    public static readonly Dictionary<string, object> TrackerFields = new Dictionary<string, object>();

    public void StartSession()
    {
        Hits.Add(new GoogleAnalyticsHit { HitType = "session", Action = "start" });
    }

    public void StopSession()
    {
        Hits.Add(new GoogleAnalyticsHit { HitType = "session", Action = "end" });
    }

    public void LogScreen(string title)
    {
        Hits.Add(new GoogleAnalyticsHit { HitType = "screenview", ScreenName = title });
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Hits.Add(new GoogleAnalyticsHit { HitType = "event", Category = eventCategory, Action = eventAction, Label = eventLabel, Value = value });
    }

    public void LogException(string exceptionDescription, bool isFatal)
    {
        Hits.Add(new GoogleAnalyticsHit { HitType = "exception", Description = exceptionDescription, IsFatal = isFatal });
    }

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    {
        Hits.Add(new GoogleAnalyticsHit { HitType = "social", Network = socialNetwork, Action = socialAction, Target = socialTarget });
    }

    public void SetOnTracker(Field fieldName, object value)
    {
        TrackerFields[fieldName.Parameter] = value;
    }
}
