/*
 * Fills a leaderboard list from ratingItems. Rows are created once from a prefab when none exist,
 * and each UpdateList then writes rank, name, score, stars and avatar into them. DestroyRows
 * empties both arrays so that the next UpdateList can build rows again.
 */
using UnityEngine;

public class RatingScrollView : MonoBehaviour
{
	public RatingItem[] ratingItems;
	public RatingRow[] rows;
	
	public GameObject goRatingRowPrefab;
	public GameObject goScrollBar;
	public UISprite spriteSelect;
	
	private void Awake()
	{
		var grid = GetComponentInChildren<UIGrid>();
		if (grid)
		{
			// After each grid reposition, the scrollbar shows only when the content overflows
			// vertically.
			grid.onReposition += delegate() {
				GetComponent<UIScrollView>().UpdateScrollbars(true);
				
				if (goScrollBar != null)
				{
					NGUITools.SetActive(goScrollBar, GetComponent<UIScrollView>().shouldMoveVertically);
				}
			};
		}
	}
	
	public void DestroyRows()
	{
		if (rows != null)
		{
			foreach (RatingRow row in rows)
			{
				DestroyImmediate (row.gameObject);
			}
			rows = new RatingRow[0];
		}
		
		ratingItems = new RatingItem[0];
	}
	
	public void UpdateList()
	{
		if (rows == null || rows.Length == 0)
		{
			if (ratingItems.Length > 0)
			{
				_CreateRows ();
			}
		}
		
		// Rank is 1-based: row 0 shows "1.", either in its own label or, when there is none, in
		// front of the name.
		for (int i=0; i<rows.Length; i++)
		{
			int rowNumber = i;
			RatingItem item = _GetRatingItem (rowNumber);
			
			RatingRow currentRow = rows[i];
			
			if (currentRow.number)
			{
				currentRow.number.SetLocalizedText( (rowNumber+1) + "." );
				currentRow.name2.text = item.profile != null ? item.profile.GetFixedName () : string.Empty;
				
			} else
			{
				currentRow.name2.text = (rowNumber+1) + ". " + (item.profile != null ? item.profile.GetFixedName () : string.Empty);
			}
			
			// The format puts a space between digit groups, so 1234567 shows as 1 234 567.
			currentRow.score.SetLocalizedText(item.points.ToString ("### ### ##0"));
			currentRow.stars.SetLocalizedText(item.stars.ToString ());
			
			// avatarReplaced is set when the texture arrives, and later updates then skip the
			// request for that row.
			if (currentRow.avatar && !currentRow.avatarReplaced && item.profile != null)
			{
				item.profile.GetImage (this, delegate(Texture2D texture) {
					currentRow.avatarReplaced = true;
					currentRow.avatar.material = new Material(Shader.Find("Unlit/Transparent Colored"));
					currentRow.avatar.material.mainTexture = texture;
				});
			}
		}
	}
	
	private RatingItem _GetRatingItem ( int number )
	{
		return ratingItems[number];
	}
	
	private void _CreateRows()
	{
		UIGrid grid = GetComponentInChildren<UIGrid>();
		
		if (grid)
		{
			rows = new RatingRow[ratingItems.Length];
			
			for (int i=0; i<ratingItems.Length; i++)
			{
				GameObject go = Instantiate(goRatingRowPrefab) as GameObject;
				go.transform.parent = grid.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				
				// Names are zero-padded and count from 1, so index 0 becomes Row0001.
				go.name = "Row" + (i+1).ToString ("0000");
				
				rows[i] = go.GetComponent<RatingRow>();
			}
			
			grid.repositionNow = true;
		}
	}
}
