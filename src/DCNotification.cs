/*
 * Shows a message tied to specific levels, once per panel instance, looking up the current level
 * ID in a fixed table. _NeedInstance and _NeedShowNotification use the same lookup.
 * _ShowNotification repeats it to build the text after the base class has shown the panel. Each
 * entry holds an optional title key, a text key and an optional count that is substituted into the
 * text.
 */
using UnityEngine;
using System.Linq;

public class DCNotification : BaseNotificationPanel
{
    public UILabel label;

    private class DCNotificationData
    {
        public Level level;
        public string title;
        public string text;
        /// <summary>
        /// A value above zero is substituted into the text's format placeholder; zero means no
        /// formatting is done.
        /// </summary>
        public int remainLevels;
    }

    private bool _showed;

    private DCNotificationData[] _dcNotifications = new DCNotificationData[]{
        new DCNotificationData(){
            level = new Level(1, 15),
            title = "dancing_cats.notif.title.1",
            text = "dancing_cats.notif.text.bonus"},
        new DCNotificationData(){
            level = new Level(1, 20),
            text = "dancing_cats.notif.text.0",
            remainLevels = 20},
        new DCNotificationData(){
            level = new Level(2, 15),
            title = "dancing_cats.notif.title.2",
            text = "dancing_cats.notif.text.bonus"},
        new DCNotificationData(){
            level = new Level(2, 20),
            text = "dancing_cats.notif.text.0",
            remainLevels = 20}
    };

    protected override bool _NeedInstance()
    {
        return _GetDCNotificationData() != null;
    }

    protected override bool _NeedShowNotification()
    {
        if (!_showed)
        {
            _showed = true;
            return _GetDCNotificationData() != null;
        }
        return false;
    }

    protected override void _ShowNotification()
    {
        base._ShowNotification();
        DCNotificationData data = _GetDCNotificationData();
        // The title, when present, becomes a separate first line above the text.
        string message = ((!string.IsNullOrEmpty(data.title))? Language.Get(data.title) + "\n" : string.Empty) +
            Language.Get(data.text);

        if (data.remainLevels > 0)
        {
            // For the entries with remainLevels set to 20, the text's {0} placeholder becomes 20.
            message = string.Format(message, data.remainLevels);
        }

        label.SetLocalizedText(message);
    }

    private DCNotificationData _GetDCNotificationData()
    {
        LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;
        if (curLevel != null)
        {
            string currentLevlId = curLevel.Lvl.ID;
            // Yields null when no table entry matches the current level ID, which suppresses the
            // notification.
            return _dcNotifications.FirstOrDefault(x => currentLevlId.Equals(x.level.ID));
        }
        return null;
    }
}
