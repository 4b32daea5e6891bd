/*
 * Car selection item that swaps its Image sprite between a plain and a selected border matching
 * the car's rarity. The static _selectedItem, shared by all instances, holds the one highlighted
 * item. OnClick and PreSelect repaint the previous holder as unselected, take the slot, then
 * repaint themselves.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modification of the Normal Car Selection to be used in the [conditional] Dual Shop
/// </summary>
public class DualCarSelectionScrollViewItem : CarSelectionScrollViewItem
{
	/// <summary>
	/// Shared by every instance, so at most one item shows a selected border. It stays null until
	/// the first click or PreSelect.
	/// </summary>
	private static DualCarSelectionScrollViewItem _selectedItem;

	[SerializeField]
	private Sprite _commonBorder;

	[SerializeField]
	private Sprite _commonBorderSelected;

	[SerializeField]
	private Sprite _rareBorder;

	[SerializeField]
	private Sprite _rareBorderSelected;

	[SerializeField]
	private Sprite _legendaryBorder;

	[SerializeField]
	private Sprite _legendaryBorderSelected;

	public override void CreateScrollViewItem (string name, Sprite[] sprite, bool hasButton, bool hasQuestionMark, bool locked, Utils.ItemType itemType, bool isBlue)
	{
		base.CreateScrollViewItem(name, sprite, hasButton, hasQuestionMark, locked, itemType, isBlue);

		// Repaints after the base setup so the border matches the rarity and the current
		// selection.
		UpdateGraphics();
	}

	public override void OnClick()
	{
		//avoid problems when scrolling, button will be clicked after a scroll
		if (scroll != null && scroll.currentScrollDistance() < 25f)
		{
			base.OnClick();

			if (_selectedItem != null)
			{
				// forceUnselected is needed because _selectedItem still points at that item here.
				// Without it, the old item would redraw with the selected border.
				_selectedItem.UpdateGraphics(true);
			}

			_selectedItem = this;

			UpdateGraphics();
		}

	}

	/// <summary>
	/// Does the same selection handoff as OnClick, but without the scroll-distance check or the
	/// base click. It is used to mark an item selected from code.
	/// </summary>
	public void PreSelect ()
	{
		if(_selectedItem != null)
		{
			_selectedItem.UpdateGraphics (true);
		}

		_selectedItem = this;
		UpdateGraphics ();
	}

	private void UpdateGraphics (bool forceUnselected = false)
	{
		// An objectId of 0 has no car to look up, so the sprite is left untouched. Rarities other
		// than the three below also leave it unchanged.
		if(objectId == 0)
		{
			return;
		}

		CarContentInfoScriptable carInfo = ResourceManagerMono.Instance.GetCarContentInfo(objectId);

		Image image = GetComponent<Image>();

		if (carInfo.Rarity == Rarity.Common)
		{
			if(_selectedItem == this && !forceUnselected)
			{
				image.sprite = _commonBorderSelected;
			}
			else
			{
				image.sprite = _commonBorder;
			}
		}
		else if (carInfo.Rarity == Rarity.Rare)
		{
			if (_selectedItem == this && !forceUnselected)
			{
				image.sprite = _rareBorderSelected;
			}
			else
			{
				image.sprite = _rareBorder;
			}
		}
		else if (carInfo.Rarity == Rarity.Legendary)
		{
			if (_selectedItem == this && !forceUnselected)
			{
				image.sprite = _legendaryBorderSelected;
			}
			else
			{
				image.sprite = _legendaryBorder;
			}
		}
	}
}
