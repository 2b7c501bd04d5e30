// Stand-in for NGUI's EventDelegate: a callback kept as a target script and a method name, run in lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps a callback either as a plain delegate or as a target script plus method name; a name is
/// turned by reflection into a parameterless void method, searched from the target's type up its
/// base types, and cached until the target or name changes. The list form runs each entry in order,
/// passes exceptions to Engine.LogException and removes one-shot entries after they run.
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    public bool oneShot;
    [NonSerialized] Callback mCachedCallback;
    [NonSerialized] bool mRawDelegate;

    public EventDelegate() { }

    public EventDelegate(Callback call) { Set(call); }

    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }

    public bool isValid { get { return (mRawDelegate && mCachedCallback != null) || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

    public void Set(Callback call)
    {
        mCachedCallback = call;
        var mb = call == null ? null : call.Target as MonoBehaviour;
        mRawDelegate = call != null && ReferenceEquals(mb, null);
        mTarget = mb;
        mMethodName = call == null || mRawDelegate ? null : call.Method.Name;
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        mCachedCallback = null;
        mRawDelegate = false;
    }

    Callback Get()
    {
        if (mRawDelegate) return mCachedCallback;
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
        if (mCachedCallback == null || !ReferenceEquals(mCachedCallback.Target, mTarget) || mCachedCallback.Method.Name != mMethodName)
        {
            mCachedCallback = null;
            for (var t = mTarget.GetType(); t != null && mCachedCallback == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == mMethodName && m.ReturnType == typeof(void) && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
                    {
                        mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m);
                        break;
                    }
            if (mCachedCallback == null) Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
        }
        return mCachedCallback;
    }

    /// <summary>Runs the callback; false when there is none to run.</summary>
    public bool Execute()
    {
        var call = Get();
        if (call == null) return false;
        call();
        return true;
    }

    /// <summary>Runs every delegate of the list in order, dropping the one-shot ones; a throwing callback is logged.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            var del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception e) { Engine.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            i++;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        foreach (var del in list) if (del != null && del.isValid) return true;
        return false;
    }

    public override string ToString()
    {
        return mTarget != null ? mTarget.GetType().Name + "/" + mMethodName : mRawDelegate ? "[delegate]" : null;
    }
}
