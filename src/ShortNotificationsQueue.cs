using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows short toasts one at a time: each fades in on goNotification, stays showTime seconds and
/// fades out before the next one shows.
/// </summary>
public class ShortNotificationsQueue : MonoBehaviour
{
    public static ShortNotificationsQueue instance;

    public GameObject goNotification;
    public UILabel label;
    public float showTime = 2f;

    private List<ShortNotification> _queue = new List<ShortNotification>();
    private bool _showing;

    /// <summary>
    /// With first set, the toast goes ahead of those still waiting; the one on screen stays.
    /// </summary>
    public void AddShortNotification(ShortNotification notification, bool first = false)
    {
        if (first)
        {
            _queue.Insert(0, notification);
        }
        else
        {
            _queue.Add(notification);
        }

        if (!_showing)
        {
            _showing = true;
            StartCoroutine(_ShowNotifications());
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        // Coroutines stop with the object, so the next toast starts the loop again.
        _showing = false;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private IEnumerator _ShowNotifications()
    {
        while (_queue.Count > 0)
        {
            // A toast that is still fading out must be gone first, since a show on an active
            // panel does nothing.
            while (NGUITools.GetActive(goNotification))
            {
                yield return null;
            }

            ShortNotification notification = _queue[0];
            _queue.RemoveAt(0);

            label.SetLocalizedText(notification.GetText());
            GUIManager.Instance.ShowPanel(goNotification);

            yield return new WaitForSeconds(showTime);

            GUIManager.Instance.HidePanel(goNotification);
        }

        _showing = false;
    }
}
