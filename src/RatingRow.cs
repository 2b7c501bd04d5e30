/*
 * Inspector-wired widgets for one leaderboard row: rank, name, score and star labels, an avatar
 * texture, and an avatarReplaced flag.
 */
using UnityEngine;

#region class RatingRow
//############################################################################################
//############################################################################################

public class RatingRow : MonoBehaviour
{
	public UILabel number;
	public UILabel name2;
	public UILabel score;
	public UILabel stars;
	public UITexture avatar;
	public bool avatarReplaced;
}
#endregion
