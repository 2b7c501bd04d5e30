/*
 * Share event for a completed level and its score. It picks a random title variant and formats
 * both texts with the score.
 */
using UnityEngine;

public class LevelCompleteEvent : BaseShareEventClass {

	/// <summary>
	/// Случайный номер заголовка публикации.
	/// </summary>
	int _randomNumber;

	public LevelCompleteEvent(Level lvl, int score) {
		lvlCompleted = lvl;
		Score = score;
		// Random.Range with int arguments excludes the max, giving 1 or 2. Title and text share
		// this number, so they come from the same variant.
		_randomNumber = Random.Range(1, 3);
	}

	public Level lvlCompleted { get; private set; }

	public int Score { get; private set; }

	public override string GetShareTitle() {
		string locKey = "complete_round." + _randomNumber;
		string linkText = UserProfile.GetLocalizedTextForProfile(
			locKey, "Social", ProgressUtil.Instance.Accounts.MyProfile);
		return string.Format(linkText, Score);
	}

	public override string GetShareText() {
		string locKey = "complete_round." + _randomNumber + ".text";
		string linkDescr = UserProfile.GetLocalizedTextForProfile(
				locKey, "Social", ProgressUtil.Instance.Accounts.MyProfile);
		return string.Format(linkDescr, Score);
	}

	public override string GetShareIconSpriteName() {
		return "notif_icon_player";
	}

}
