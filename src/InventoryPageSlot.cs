/*
 * Shows one grid slot of the inventory. InitInventoryPageSlot caches the child images and
 * thumbnail, and PopulateSlot then either shows a content item or disables the slot for a null
 * entry. Refresh draws the thumbnail, rarity frame and slot button, tinting the thumbnail by _dim
 * when the player does not own the item. Clicking the slot makes it the scroll view's active slot
 * and opens the item dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryPageSlot : MonoBehaviour 
{
	[Header("Item info")]
	public SlotThumbBehavior thumbBehavior;
	public Image slotBackground;
	
	private RarityFrameBehaviour _rarityFrame;
	private ContentInfoScriptable _info;
	private float _dim;
	private Image[] _slotImages;
	private bool _hasContent;
	
	public bool HasContent 
	{
		get { return _hasContent; }
		private set { _hasContent = value; }
	}
	
	public ContentInfoScriptable Info
	{
		get{return _info;}
		set
		{
			_info = value;
		}
	}

	public void InitInventoryPageSlot()
	{
		// Must run before PopulateSlot, since Refresh uses the thumbBehavior found here.
		_slotImages = GetComponentsInChildren<Image>();
		thumbBehavior = GetComponentInChildren<SlotThumbBehavior>();
	}

	public void PopulateSlot(ContentInfoScriptable info)
	{
		// The rarity frame is looked up once and reused on later calls.
		if(_rarityFrame == null)
		{
			_rarityFrame = GetComponentInChildren<RarityFrameBehaviour>();
		}
		
		GetComponentInChildren<SoundButton>().onClick.AddListener(() => OnSlotButtonClick());
		
		if(info != null)
		{
			_info = info;
			Refresh();
		}
		else
		{
			DisableSlot();
		}
	}
	
	public void Refresh()
	{
		if(_info == null){return;}
		
		thumbBehavior.ThumbImage = ResourceManagerMono.Instance.GetBlueItemThumb(_info.ItemType, _info.ID);
		_rarityFrame.Rarity = _info.Rarity;
		
		if(PlayerDataManager.Instance.PlayerHasContentItem(_info.ItemType, _info.ID))
		{
			thumbBehavior.SetThumbImageColor(new Color(1, 1, 1, 1f));
			GetComponentInChildren<SlotButtonBehaviour>().RefreshSlotButton(_info);
		}
		else
		{
			
			Color thumbColor = thumbBehavior.GetThumbColor();
			// Only RGB is scaled; alpha is forced to 1 so the dimmed thumbnail stays opaque.
			thumbBehavior.SetThumbImageColor(new Color(thumbColor.r * _dim, thumbColor.g * _dim, thumbColor.b * _dim, 1f));
			GetComponentInChildren<SlotButtonBehaviour>().RefreshSlotButton(_info);
		}
		
		switch (_info.ItemType) 
		{
			case Utils.ItemType.Car:
				thumbBehavior.SetThumbImageSize(new Vector2(1.15f, 1.15f));
				break;
			case Utils.ItemType.Helmet:
				thumbBehavior.SetThumbImageSize(new Vector2(3f, 3f));
				break;
			case Utils.ItemType.Level:
				thumbBehavior.SetThumbImageSize(new Vector2(0.8f, 0.8f));
				break;
		}
	}
	
	private void OnSlotButtonClick()
	{
		InventoryScrollView scrollView = GetComponentInParent<InventoryScrollView>();
		scrollView.ActiveSlot = this;
		scrollView.DialogManager.ShowContentItemInfoDialog(_info);
	}
	
	/// <summary>
	/// Empty slot: hides the thumbnail and frame, switches the background to its inactive sprite
	/// and makes the button non-interactive.
	/// </summary>
	private void DisableSlot()
	{
		thumbBehavior.gameObject.SetActive(false);
		_rarityFrame.gameObject.SetActive(false);
		GetComponentInChildren<SlotBackground>().IsActive = false;
		GetComponentInChildren<SlotButtonBehaviour>().DisableButton();
	}
}
