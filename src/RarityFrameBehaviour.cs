using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Handles the rarity frame of an inventory slot.
/// </summary>
public class RarityFrameBehaviour : MonoBehaviour
{
	/// <summary>
	/// 	normal sprite for rarity frame
	/// </summary>
	[SerializeField]
	private Sprite hotWheelsBorder;
	
	/// <summary>
	/// list of all sprites for rarity frame
	/// </summary>
	[SerializeField]
    private RarityFrameEntry[] frameEntries;
	
	/// <summary>
	/// The type of rarity the frame should be set to.
	/// </summary>
	private Rarity _rarity;
	
	/// <summary>
	/// An unknown rarity leaves the stored value unchanged and only logs an error.
	/// </summary>
	public Rarity Rarity
	{
		get{return _rarity;}
		set
		{
			if(SwitchRarityFrameGraphic(value))
			{
				_rarity = value;
			}
			else
			{
				Debug.LogError("ERROR! Rarity frame graphic not set for " + value.ToString());
			}
		}
	}
	
		/// <returns>False if the rarityframe image for the given rarity was not set</returns>
	private bool SwitchRarityFrameGraphic(Rarity rarity)
	{
		if(!this.gameObject.activeInHierarchy)
		{
			this.gameObject.SetActive(true);
		}
		
		for (int i = 0; i < frameEntries.Length; i++)
		{
			if(frameEntries[i].rarity == rarity)
			{
				if(frameEntries[i].rarityFrame == null)
				{
					this.gameObject.SetActive(false);
				}
				else
				{
					Image image = GetComponent<Image>();
					image.sprite = frameEntries[i].rarityFrame;
					image.SetNativeSize();
				}
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Uses the single special border and stores the rarity as IAP.
	/// </summary>
	public void SwitchHotWheelsRarity()
	{
		if(!this.gameObject.activeInHierarchy)
		{
			this.gameObject.SetActive(true);
		}

		
		Image image = GetComponent<Image>();
		image.sprite = hotWheelsBorder;
		image.SetNativeSize();
		_rarity = Rarity.IAP;
	}
}
