/*
 * Fills a scroll grid of ShopItemUI rows with cat items of one type, keeping unowned items for
 * Shop or owned ones for MyStuff. The filtered list is cached until RecreateItems clears it, and a
 * recreate requested while inactive waits for OnEnable. InitList binds each row's sprite and click
 * handler to ShopWindow.SelectItem. UpdateList refreshes the selection, paw and discount marks
 * against the window's selected item and the selected cat's preview.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopItemView : BaseScrollView<ShopItemUI>
{
	public enum ShopSelection
	{
		Shop,
		MyStuff
	}

	private bool _shouldRecreateItems;

	public CatItemType itemType;
	public ShopSelection shopSelection;

	private ShopWindow _shopWindow;
	public ShopWindow ShopWindowInstance
	{
		// Falls back to a scene search and caches the ShopWindow it finds.
		get { return _shopWindow ? _shopWindow : _shopWindow = FindObjectOfType<ShopWindow>(); }
		set { _shopWindow = value; }
	}

	private CatItem[] _items;

	private CatItem[] Items
	{
		get
		{
			if (_items == null)
			{
				var catItems = new List<CatItem>(CatCustomizationKit.Instance.GetCatItemsByType(itemType));
				// Shop keeps items that are not selectable, and MyStuff keeps those that are.
				// Because of the cache, ownership changes show only after RecreateItems.
				_items = catItems.FindAll(x => shopSelection == ShopSelection.Shop && !x.Selectable(true, true) ||
					shopSelection == ShopSelection.MyStuff && x.Selectable(true, true)).ToArray();
			}
			return _items;
		}
	}

	public void UpdateView()
	{
		UpdateList();
	}

	public void RecreateItems()
	{
		if (NGUITools.GetActive(gameObject))
		{
			// The cache is cleared before Init so the rebuilt rows read a fresh filtered list.
			_items = null;
			_DestroyItems();
			Init();
			Grid.repositionNow = true;
		}
		else
		{
			_shouldRecreateItems = true;
		}
	}

	public void ChangePageConsists(string itemKey)
	{
		// Waits 0.1 s before looking for the item's page.
		StartCoroutine(_ChangePageConsists(itemKey, 0.1f));
	}

	private void OnEnable()
	{
		if (_shouldRecreateItems)
		{
			_shouldRecreateItems = false;
			RecreateItems();
		}
	}

	protected override int GetListCount()
	{
		return Items.Length;
	}

	protected override void InitList()
	{
		for (var i = 0; i < rows.Length; i++)
		{
			var row = rows[i];
			if (i < Items.Length)
			{
				var currentItem = Items[i];
				row.itemKey = currentItem.NameKey;
				// Rows past the item count show the empty sprite instead.
				row.emptyItemSprite.gameObject.SetActive(false);
				row.itemSprite.gameObject.SetActive(true);
				row.itemSprite.spriteName = itemType == CatItemType.CatSkin ? currentItem.GetSpriteNameSmall() : currentItem.GetSpriteName();
				row.itemSprite.MakePixelPerfect();

				// Clearing first stops handlers from piling up when rows are rebound, and each
				// closure captures its own currentItem.
				row.mainButton.ClearButtonAction();
				row.mainButton.ButtonAction += (sender, e) => ShopWindowInstance.SelectItem(currentItem, true);
			}
			else
			{
				row.itemSprite.gameObject.SetActive(false);
				row.emptyItemSprite.gameObject.SetActive(true);
			}
		}
	}

	protected override void UpdateList()
	{
		for (var i = 0; i < rows.Length; i++)
		{
			var row = rows[i];
			if (i < Items.Length)
			{
				var currentItem = Items[i];
				// Skins never show the selection frame. When selected they switch to their
				// selected sprite, while accessories keep their normal one.
				row.selectionSprite.gameObject.SetActive(itemType != CatItemType.CatSkin && ShopWindowInstance.SelectedItem == currentItem);

				if (ShopWindowInstance.SelectedItem == currentItem)
				{
					row.itemSprite.spriteName = itemType == CatItemType.CatAccessory ?
						currentItem.GetSpriteName() : currentItem.GetSpriteSelected();
				}
				else
				{
					row.itemSprite.spriteName = itemType == CatItemType.CatSkin ?
						currentItem.GetSpriteNameSmall() : currentItem.GetSpriteName();
				}

				if (shopSelection == ShopSelection.MyStuff)
				{
					var isPreviewed = ShopWindowInstance.CatsPreview.CatSelected.IsPreviewed(currentItem);
					row.pawSprite.gameObject.SetActive(isPreviewed);
				}

				if (shopSelection == ShopSelection.Shop)
				{
					row.pawSpriteBuy.gameObject.SetActive(ShopWindowInstance.SelectedItem == currentItem);

					var itemSelectable = currentItem.Selectable(true, true);
					// Owned items never show a discount.
					var discountPercent = itemSelectable ? 0 : currentItem.GetDiscountPercent();
					NGUITools.SetActive(row.discountSprite.gameObject, discountPercent > 0);
					if (discountPercent > 0)
					{
						row.discountLabel.SetLocalizedText(string.Format("-{0}%", discountPercent));
					}
				}
			}
		}
	}

	private IEnumerator _ChangePageConsists(string itemKey, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		// The coroutine does nothing unless the scroll view moves vertically.
		if (!GetComponent<UIScrollView>().shouldMoveVertically)
			yield break;

		var index = -1;

		for (var i = 0; i < Items.Length; i++)
		{
			if (Items[i].NameKey == itemKey)
			{
				index = i;
				// The page is the item index divided by two, so item 5 goes to page 2.
				StartCoroutine(_ChangePage(index / 2, 0.1f));
				yield break;
			}
		}
	}
}
