/*
 * Rebuilds a scrolling area of name chips for the selected friends, laying them left to right and
 * wrapping into rows. Each chip's delete button deselects its friend and asks the selector view to
 * update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SelectedFriendsView : MonoBehaviour {
	public GameObject goPrefab;
	public GameObject goScrollBar;
	
	static Action<GameObject> afd;
	public int textSize=36;
	public Vector2 closeSpriteOffset=new Vector2(8,-34);

	public float maxOffsetX = 442;
	public float elementRightOffset = 40;
	public float elementHeight = 40;

	void Awake () {
	}
	public void UpdateSelectedFriends(FriendSelectorUI[] select, FriendSelectorView fsv)
	{
		var newList = new List<GameObject>();		
		foreach(Transform g in transform)	{	newList.Add(g.gameObject);	}
		// Children are collected into a list first, so the transform is not changed while it is
		// being enumerated.
		newList.ForEach(x=>{							DestroyImmediate(x.gameObject);		});
		Vector2 newPos=Vector2.zero;
		
		for (int i=0; i<select.Length; i++)
		{
			var f=select[i];
			var go = Instantiate(goPrefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;	
			go.transform.localPosition = Vector3.zero;
			SelectedFriendsUI ui=go.GetComponent<SelectedFriendsUI> ();
	
			ui.labelName.text=f.profile.Name;
			var size=ui.labelName.printedSize;
			// Places the close sprite at the far corner of the printed name, shifted by
			// closeSpriteOffset.
			ui.closeSprite.transform.localPosition=size+closeSpriteOffset;
			
			float width=size.x+elementRightOffset;
			// For example, with maxOffsetX 442, a chip 150 wide at x 320 would end at 470. It
			// therefore starts a new row at x 0, with y lowered by elementHeight, so rows grow
			// downward.
			if(newPos.x+width>maxOffsetX)
			{
				newPos=new Vector2(0,newPos.y-elementHeight);
			}
			go.transform.localPosition=newPos;
			newPos+=Vector2.right*width;
			// The handler captures this iteration's friend and is attached to a newly created
			// chip, so handlers do not pile up across rebuilds.
			ui.deleteButton.ButtonAction+=delegate(System.Object sender, ButtonEventsArgs e) {
				f.Selected=false;
				fsv.UpdateSelected();
			};			
		}


		// Recomputes the scroll bars and position after layout, and shows the scroll bar only when
		// the content needs vertical scrolling.
		GetComponent<UIScrollView>().UpdateScrollbars(true);
		GetComponent<UIScrollView>().UpdatePosition();
		if (goScrollBar) {
			NGUITools.SetActive(goScrollBar, GetComponent<UIScrollView>().shouldMoveVertically);
		}
	}
}
