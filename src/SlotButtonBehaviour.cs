/*
 * Styles an inventory slot's button from an item. Ownership picks which set of rarity entries to
 * use and what the label shows. The entry matching the item's rarity then supplies the icon, the
 * up sprite, and the pressed and disabled sprites.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Defines the behaviour of an inventory slot button.
/// </summary>
public class SlotButtonBehaviour : MonoBehaviour 
{
	public SlotButtonSet[] hasEntries;
	public SlotButtonSet[] hasNotEntries;
	public float defaultContentTextWidth;
	
	public SoundButton _button;
	public Image _buttonImage;
	public Image _iconImage;
	public Text _contentText;
	public LayoutElement _contentTextLayout;

	public void RefreshSlotButton(ContentInfoScriptable info)
	{
		_button.interactable = true;
		bool hasContent = PlayerDataManager.Instance.PlayerHasContentItem(info.ItemType, info.ID);
		SlotButtonSet[] sets = hasContent ? hasEntries : hasNotEntries;

		// Label by case: owned items show the localized name, achievement items show nothing at
		// zero width, IAP items show a store price at width 60, and the rest show the bolt price
		// for their rarity and theme.
		if(hasContent)
		{
			_contentTextLayout.preferredWidth = defaultContentTextWidth;
			_contentText.text = LocalizationManager.Instance.GetString(info.LocalizationKey);
		}
		else if(info.Rarity == Rarity.Achievement)
		{
			_contentTextLayout.preferredWidth = 0;
			_contentText.text = string.Empty;
		}
		else if (info.Rarity == Rarity.IAP) {
			_contentTextLayout.preferredWidth = 60;
			_contentText.text = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem ("sku_golden_helmet");
		}
		else
		{
			_contentTextLayout.preferredWidth = defaultContentTextWidth;
			_contentText.text = RewardValues.GetRarityBoltPrice(info.Rarity, info.Theme).ToString();
		}
		
		// Every entry with the item's rarity is applied in turn, so duplicates leave the last
		// one's sprites; with no match the previous sprites stay.
		for (int i = 0; i < sets.Length; i++)
		{
			SlotButtonSet entry = sets[i];
			if(sets[i].rarity == info.Rarity)
			{
				// Players in the CN region get their own icon set; a missing icon hides the icon
				// image, and an assigned icon shows it again.
				if(GameManager.Instance.PlayerRegion == CountryCodes.CN)
				{
					if(entry.iconSpriteChina == null)
					{
						_iconImage.gameObject.SetActive(false);
					}
					else
					{
						_iconImage.sprite = entry.iconSpriteChina;
						_iconImage.gameObject.SetActive(true);
					}
				}
				else
				{
					if(entry.iconSprite == null)
					{
						_iconImage.gameObject.SetActive(false);
					}
					else
					{
						_iconImage.sprite = entry.iconSprite;
						_iconImage.gameObject.SetActive(true);
					}
				}

				_buttonImage.sprite = entry.buttonUpSprite;
				SpriteState buttonDownState = new SpriteState
				{
					pressedSprite = entry.buttonDownSprite,
					disabledSprite = entry.disabledSprite
				};
				_button.spriteState = buttonDownState;
			}
		}
	}
	
	public void DisableButton()
	{
		// Hides the label and icon and blocks clicks; RefreshSlotButton re-enables clicks and sets
		// the icon again but leaves the label's active state untouched.
		_contentText.gameObject.SetActive(false);
		_iconImage.gameObject.SetActive(false);
		_button.interactable = false;
	}
}
