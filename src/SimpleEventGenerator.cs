using System;
using System.Collections.Generic;

/// <summary>
/// Multicast actions keyed by string, for plain classes. The MonoBehaviour twin is
/// MBSimpleEventGenerator. Subclasses raise them through _InvokeAction.
/// </summary>
public class SimpleEventGenerator
{
    Dictionary<string, Action> _getDataActions = new Dictionary<string, Action>();

    public void Subscribe(string key, Action action)
    {
        if (!_getDataActions.ContainsKey(key))
        {
            // A null placeholder lets += create the delegate.
            _getDataActions.Add(key, null);
        }

        _getDataActions[key] += action;
    }

    public void Unsubscribe(string key, Action action)
    {
        if (_getDataActions.ContainsKey(key))
        {
            // The key stays after its last handler is removed. The null value is then skipped on
            // invoke.
            _getDataActions[key] -= action;
        }
    }

    protected void _InvokeAction(string key)
    {
        if (_getDataActions.ContainsKey(key))
        {
            var action = _getDataActions[key];
            if (action != null)
            {
                action();
            }
        }
    }
}
