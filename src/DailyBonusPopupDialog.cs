/*
 * Builds the daily bonus dialog so that days up to the given day show as reached, with active
 * backgrounds and running animations. Later days get the _not_active sprite variant and hidden
 * animations. Day and award labels are localized by index.
 */
using UnityEngine;

public class DailyBonusPopupDialog : PopupDialog
{
    public UISprite[] spriteDaysBg;
    public UILabel[] labelsDays;
    public UILabel[] labelsAwards;
    public GameObject[] goAnims;
    public UISprite spriteIconDay5;
    public GameObject goAnimSpecial;

    void Awake()
    {
        // Random.Range with ints excludes the upper bound, so the day is 1 to 5.
        SetDay(Random.Range(1, 6));        
    }

    public void SetDay(int day)
    {
        for (int i = 0; i < spriteDaysBg.Length; i++)
        {
            // Index 4 (the fifth day) uses its own sprite; a day counts as reached when day > i,
            // e.g. day 3 marks indices 0 to 2.
            spriteDaysBg[i].spriteName = (( i == 4 ) ? "db_5_day" : "db_2_day") + (( day > i ) ? string.Empty : "_not_active");
            labelsDays[i].SetLocalizedText(string.Format(Language.Get("day", "DailyBonus"), i + 1));
            labelsAwards[i].SetLocalizedText(Language.Get("award." + (i + 1), "DailyBonus"));
            NGUITools.SetActive(goAnims[i], (day > i));
        }
    }
}
