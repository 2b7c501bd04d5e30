/*
 * Lets the player build a rope by clicking attachable objects while MovableObjectScript.timescale
 * is 0. A press on this item claims MovableObjectScript's occupied slot. FixedUpdate then collects
 * the clicked RopeAttachableObject points until the rope is finished. It then spawns a
 * RopeGenerator from a Resources prefab, saves history and releases the slot.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

#region class RopeItem
//############################################################################################
//############################################################################################

public class RopeItem : DragItem
{
	public List<RopeAttachableObject> controlPoints = new List<RopeAttachableObject>();

	private bool selectedThis;
	private bool isClickOnPreviousUpdate;

	private void OnPress(bool isDown)
	{
		if(!IsEnabled)
			return;

		// Selection requires a passing CheckLimit and a timescale of 0; raising the select sprite
		// above the default shows the item as active.
		if(isDown && CheckLimit() && MovableObjectScript.timescale == 0)
		{
			MovableObjectScript.SetOccupied(gameObject);
			selectedThis = true;

			if (spriteBack != null)
				spriteBack.spriteName = BACK_ACTIVE;
			if (spriteDefault != null && spriteSelect != null)
			{
				spriteSelect.depth = spriteDepth;
				spriteDefault.depth = spriteDepth-1;
			}
		}
	}

	private void OnHover(bool isOver)
	{
	}

	void Unselect()
	{
		MovableObjectScript.SetOccupied(null);
		// A new list is assigned rather than the old one cleared, so a generator already holding
		// the old list keeps its points.
		controlPoints = new List<RopeAttachableObject>();
		selectedThis = false;

		if (spriteBack != null)
			spriteBack.spriteName = BACK_NOT_ACTIVE;
		if (spriteDefault != null && spriteSelect != null)
		{
			spriteSelect.depth = spriteDepth-1;
			spriteDefault.depth = spriteDepth;
		}
	}


	void FixedUpdate()
	{
		if(selectedThis)
		{
			// Another object taking the occupied slot cancels this selection.
			if(MovableObjectScript.occupied != gameObject)
			{
				Unselect();
			}
			else if(MovableObjectScript.timescale == 0)
			{
				if(InputUtil.IsFire1())
				{
					Ray testray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;							


					if (Physics.Raycast(testray, out hit,Mathf.Infinity, Layers.ExcludeLayersMask(new int[] { 11 })))
					{
						GameObject hittedObject = null;

						if (hit.collider.transform.root.GetComponent<RopeAttachableObject>() != null)
						{
							hittedObject = hit.collider.transform.root.gameObject;
						}

						if (hittedObject)
						{
							RopeAttachableObject rao = hittedObject.GetComponent<RopeAttachableObject>();
							if(rao.CanAttach())
							{
								// The first point cannot be a RopeBlockObject. After that, each
								// new block is added as an intermediate point, and any new
								// non-block point ends the rope: A, then blocks B and C, then D
								// gives A-B-C-D.
								if(controlPoints.Count == 0)
								{
									if(!(rao is RopeBlockObject))
									{
										controlPoints.Add(rao);
									}
								}
								else if(!controlPoints.Contains(rao))
								{
									controlPoints.Add(rao);

									if(!(rao is RopeBlockObject))
									{
										CreateObjectByPrefab();

										Unselect();
									}
								}
								else if(!isClickOnPreviousUpdate)
								{
									if(controlPoints.Count > 1 && controlPoints[controlPoints.Count-1] == rao)
									{
										CreateObjectByPrefab();
	
										Unselect();
									}
								}
							}
						}
					}
				}
				
				isClickOnPreviousUpdate = InputUtil.IsFire1();
			}
		}
	}

	public void CreateObjectByPrefab()
	{
		CreateObjectByPrefab(controlPoints);
		
		HistoryManager.Save();
	}

	public RopeGenerator CreateObjectByPrefab(List<RopeAttachableObject> cps, bool Fixed = false)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		GameObject instance = GameObject.Instantiate(prefab) as GameObject;
		RopeGenerator rg = instance.GetComponent<RopeGenerator>();
		if(rg!=null)
		{			
			rg.startControlPoints = cps;
		}

		// Fixed ropes do not use up this item's count.
		if (!Fixed)
			DecrementNumber();

		rg.MustSave = true;
		rg.Fixed = Fixed;

		rg.LoadParams(SettingsUtil.Instance.GetSettingsList());

		return rg;
	}
}
#endregion
