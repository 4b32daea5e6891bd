/*
 * Shows one content item in a popup. Assigning ContentInfo fills in the name, rarity frame and
 * colours, the thumbnail, and either unlock instructions or a bolt price, and the view redraws
 * whenever the game manager reports a player data change. Scale coroutines bring the dialog and at
 * most one relevant button in and out: purchase for bolt-priced items, store for IAP items, and
 * none for achievement items. IsAnimating is set while they run. Pressing purchase with enough
 * bolts only marks the item crafted and plays the crafting animation. The bolts are spent and the
 * item granted when the dialog is later hidden, which then raises the purchase and hide events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Dialog box that displays the selected content item's stats. Has a purchase button if the content is not unlocked.
/// </summary>
public class InventoryDialog : MonoBehaviour
{
	/// <summary>
	/// Signature shared by the three parameterless events below; each starts with an empty handler,
	/// so raising them works even with no subscribers.
	/// </summary>
	public delegate void DoOnInventoryDialogEvent();
	
	/// <summary>
	/// Occurs when inventory dialog purchase event.
	/// </summary>
	public event DoOnInventoryDialogEvent OnInventoryDialogPurchaseEvent = delegate() {};
	
	/// <summary>
	/// Occurs when inventory dialog hide event.
	/// </summary>
	public event DoOnInventoryDialogEvent OnInventoryDialogHideEvent = delegate() {};
	
	/// <summary>
	/// Occurs when inventory dialog hide and go to store event.
	/// </summary>
	public event DoOnInventoryDialogEvent OnInventoryDialogHideAnGoToStoreEvent = delegate() {};
	
	/// <summary> reference for scale animation easing </summary>
	[Header("Animation Variables")]
	public AnimationCurve scaleEasingCurve;
	/// <summary>
	/// easing multiplier speed (higher number = faster animation)
	/// </summary>
	public float scaleEasingSpeed;
	
	// Dialog components
	[Header("Dialog components")]
	public Text rarityLabel;
	public ThumbBehaviour itemThumb;
	public RarityFrameBehaviour itemRarityFrame;
	public Text itemName;
	public Text descriptionText;
	public Text statsText;
	public Button closeButton;
	public Button storeButton;
	public Button purchaseButton;
	public Button confirmButton;
	/// <summary>
	/// Prefab instanced repeatedly by boltRain; it must carry a ParticleSystem component on its
	/// root.
	/// </summary>
	public GameObject craftBoltParticles;
	public ParticleSystem craftFog;
	public ParticleSystem craftBoltFog;
	public ParticleSystem craftBoltSeparates;
	public ParticleSystem itemSparkle;
	public ParticleSystem craftFinishedExplosion;
	
	/// <summary>
	/// Cached dialog manager reference.
	/// </summary>
	private InventoryDialogManager _dialogManager;
	
	/// <summary>
	/// Did the player finish crafting the item. Need this so that the player hides the dialog and not proceed to the crafting animation
	/// </summary>
	private bool _itemCrafted = false;
	
	/// <summary>
	/// Colors of the dialog for text and stroke
	/// </summary>
	[SerializeField]
	private InventoryDialogRarityColors[] textColors;


	/// <summary>
	/// Cached transform reference.
	/// </summary>
	private Transform _transform;
	
	/// <summary>
	/// Info about the content shown in the inventory dialog.
	/// </summary>
	private ContentInfoScriptable _info;
	
	/// <summary>
	/// for animation checks
	/// </summary>
	public bool IsAnimating = false;

	/// <summary>
	/// Setting the content immediately redraws every label through Refresh; reading it has no side
	/// effects.
	/// </summary>
	public ContentInfoScriptable ContentInfo { 
		get { return _info; } 
		set 
		{
			_info = value;
			Refresh();
		} 
	}

	/// <summary>
	/// Mirrors the GameObject's active state; deactivating also stops coroutines on this component,
	/// and reactivating runs OnEnable again.
	/// </summary>
	public bool IsActive {
		get 
		{
			return this.gameObject.activeInHierarchy;
		}
		set {
			this.gameObject.SetActive (value);
		}
	}

	private void Start()
	{
		_transform = transform;
		closeButton.onClick.AddListener(() => HideDialog());
		purchaseButton.onClick.AddListener(() => PurchaseContentItemWithBolts());
		confirmButton.onClick.AddListener(() => HideDialog());
		storeButton.onClick.AddListener(()=>StoreMethod());
		// Buttons start hidden; ScaleAnimationRoutine or PurchaseAnimation scales the relevant one
		// in later.
		confirmButton.gameObject.SetActive(false);
		purchaseButton.gameObject.SetActive(false);
		storeButton.gameObject.SetActive(false);

		SubscribeToPlayerDataChange(true);
		// Looked up from a parent, so HideDialog depends on Start having run with the dialog
		// placed under an InventoryDialogManager.
		_dialogManager = GetComponentInParent<InventoryDialogManager>();
	}


	private void OnEnable()
	{
		// Cleared each time the dialog is shown, so closing a reopened dialog does not complete
		// the previous purchase again.
		_itemCrafted = false;
	}
	
	private void OnDestroy()
	{
		SubscribeToPlayerDataChange(false);
	}
	
	private void SubscribeToPlayerDataChange(bool subscribe)
	{
		// Always unsubscribes first, so subscribing twice still registers Refresh only once;
		// nothing happens when no GameManager instance exists.
		GameManager gameManager = GameManager.Instance;
		if(gameManager != null)
		{
			gameManager.OnPlayerDataChange -= Refresh;
			if(subscribe){gameManager.OnPlayerDataChange += Refresh;}
		}
	}
	
	private void Refresh()
	{
		// Nothing to draw until ContentInfo has been assigned.
		if(_info == null){return;}

		// Hot Wheels content gets its own border whatever its rarity; otherwise the frame follows
		// the item's rarity.
		if (GameManager.Instance.IsHotWheelsContent (_info.ID, _info.ItemType)) {
			itemRarityFrame.SwitchHotWheelsRarity ();
		} else {
			itemRarityFrame.Rarity = _info.Rarity;

		}
		
		// Each entry matching the rarity recolours the rarity label, the stats text and their
		// Outline strokes; with duplicate entries the last one wins, and with none the previous
		// colours remain.
		for (int i = 0; i < textColors.Length; i++)
		{
			InventoryDialogRarityColors entry = textColors[i];
			if(entry.rarity == _info.Rarity)
			{
				rarityLabel.color = entry.textColor;
				rarityLabel.GetComponent<Outline>().effectColor = entry.strokeColor;
				statsText.color = entry.textColor;
				statsText.GetComponent<Outline>().effectColor = entry.strokeColor;
			}
		}

		
		
		itemName.text = LocalizationManager.Instance.GetString(_info.LocalizationKey);
		rarityLabel.text = HelperMethods.GetRarityString(_info.Rarity);
		
		// Owned items show only the thumbnail, with the description and stats cleared.
		if(PlayerDataManager.Instance.PlayerHasContentItem(_info.ItemType, _info.ID))
		{
			itemThumb.ThumbImage = ResourceManagerMono.Instance.GetBlueItemThumb(_info.ItemType, _info.ID);
			descriptionText.text = string.Empty;
			statsText.text = string.Empty;
		}
		else
		{
			itemName.text = LocalizationManager.Instance.GetString(_info.LocalizationKey);
			itemThumb.ThumbImage = ResourceManagerMono.Instance.GetBlueItemThumb(_info.ItemType, _info.ID);
			descriptionText.text = LocalizationManager.Instance.GetString("unlock");

			// Achievement items explain how to get them, using the description of the achievement
			// condition tied to this item.
			if(_info.Rarity == Rarity.Achievement)
			{
				descriptionText.gameObject.SetActive (true);
				descriptionText.text = LocalizationManager.Instance.GetString("how_to_get");
				statsText.text = StaticDataObjects.GetAchievementConditionForItem(_info.ItemType, _info.ID).GetLocalizedDescription();
			}
			else if (_info.Rarity == Rarity.IAP)
			{
				// IAP items only show the unlock text; the store button is added in
				// ScaleAnimationRoutine.
				descriptionText.text = LocalizationManager.Instance.GetString("unlock");
				statsText.text = string.Empty;
			}
			else 
			{
				// All other rarities are bought with bolts: the button shows the price for this
				// rarity and theme, and it switches to the not-available state when the player
				// cannot afford it.
				purchaseButton.GetComponentInChildren<Text>(true).text = RewardValues.GetRarityBoltPrice(_info.Rarity, _info.Theme).ToString();
				
				if(PlayerDataManager.Instance.PlayerHasEnoughBolts(RewardValues.GetRarityBoltPrice(_info.Rarity, _info.Theme)))
				{
					purchaseButton.GetComponent<ButtonState>().ChangeButtonState(ButtonStateID.Available);
				}
				else
				{
					purchaseButton.GetComponent<ButtonState>().ChangeButtonState(ButtonStateID.NotAvailable);
				}
				
				statsText.text = string.Empty;
			}
		}
		
		// Scale factors applied to the thumbnail per item type; other types get no resize here.
		switch (_info.ItemType) 
		{
			case Utils.ItemType.Car:
				itemThumb.SetThumbImageSize(new Vector2(1.15f, 1.15f));
				break;
			case Utils.ItemType.Helmet:
				itemThumb.SetThumbImageSize(new Vector2(3f, 3f));
				break;
			case Utils.ItemType.Level:
				itemThumb.SetThumbImageSize(new Vector2(0.8f, 0.8f));
				break;
		}
		
	}
	
	public void PurchaseContentItemWithBolts()
	{
		// This branch only marks the item crafted and starts the animation; the bolts are deducted
		// later in HideDialog. IAP items do nothing on this path.
		if (_info.Rarity == Rarity.IAP) {
		} else if( PlayerDataManager.Instance.PlayerHasEnoughBoltsForContentItem(_info.ItemType, _info.ID))
		{
			Debug.Log("purchased item");
			_itemCrafted = true;
			
			// Advances the craft-vehicle tutorial when it is the current step.
			if(TutorialSteps.CurrentStep is CraftVehicle)
			{
				TutorialSteps.CurrentStep.NextPhase();
			}
			
			StartCoroutine(PurchaseAnimation());
		}
		else
		{
			Debug.Log("not purchased item");
			
			// Not enough bolts: shows the no-bolts popup from the enclosing MenuHandler, whose
			// only callback hides it, and plays the missing-bolts sound.
			MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
			Popup popup = menuHandler.GetPopup(Utils.Popups.NoBoltsPopup);
			popup.Init(LocalizationManager.Instance.GetString("not_enough_bolts"),
			           LocalizationManager.Instance.GetString("receive_bolts_from_prize_machine"), string.Empty, string.Empty, string.Empty,
			           null,
			           Vector2.zero,
			           delegate () {popup.Hide ();},
			           null, -1f);
			menuHandler.ShowPopup(popup);
			
			SingletonBase<AudioManager>.Instance.FXPlayOneShot("missing bolts garage");
		}
	}
	
	public void StoreMethod()
	{
		NotifyInventoryDialogHideAndGoToStoreEvent();
	}

	public void HideDialog()
	{
		// Does nothing at all when the dialog manager refuses to hide.
		if(_dialogManager.CanHideDialog())
		{
			Debug.LogWarning("Hiding InventoryDialog");
			// In the craft-vehicle tutorial, closing at phase 3 steps back two phases and closing
			// at phase 4 moves on one phase.
			if(TutorialSteps.CurrentStep is CraftVehicle)
			{
				if(TutorialSteps.CurrentStep.GetPhase() == 3)
				{
					TutorialSteps.CurrentStep.PreviousPhase();
					TutorialSteps.CurrentStep.PreviousPhase();
				}
				else if(TutorialSteps.CurrentStep.GetPhase() == 4)
				{
					TutorialSteps.CurrentStep.NextPhase();
				}
			}
			
			// The purchase completes here. Only when the item was crafted during this showing and
			// the bolt payment succeeds does the purchase event fire and the player level and data
			// listeners refresh. The hide event is raised either way.
			if( _itemCrafted && PlayerDataManager.Instance.PurchaseContentItemWithBolts(_info.ItemType, _info.ID) )
			{
				NotifyInventoryDialogPurchaseEvent();
				Debug.LogWarning("Item was crafted, giving item");
				GameManager.Instance.RefreshPlayerLevel();
				GameManager.Instance.NotifyPlayerDataChange();
			}
			NotifyInventoryDialogHideEvent();
		}
	}

	private void NotifyInventoryDialogPurchaseEvent()
	{
		if(OnInventoryDialogPurchaseEvent != null)
		{
			OnInventoryDialogPurchaseEvent();
		}
	}

	private void NotifyInventoryDialogHideEvent()
	{
		if(OnInventoryDialogHideEvent != null)
		{
			OnInventoryDialogHideEvent();
		}
	}
	
	private void NotifyInventoryDialogHideAndGoToStoreEvent()
	{
		if(OnInventoryDialogHideAnGoToStoreEvent != null)
		{
			OnInventoryDialogHideAnGoToStoreEvent();
		}
	}
	
	/// <summary>
	/// returns coroutine to start/wait inside coroutine
	/// </summary>
	/// <returns>IEnumerator of this.ScaleAnimationRoutine</returns>
	public IEnumerator GetScaleInAnimation()
	{
		return ScaleAnimationRoutine(1);
	}
	
	/// <summary>
	/// returns coroutine to start/wait inside coroutine
	/// </summary>
	/// <returns>IEnumerator of this.ScaleAnimationRoutine</returns>
	public IEnumerator GetScaleOutAnimation()
	{
		return ScaleAnimationRoutine(-1);
	}
	
	/// <summary>
	/// handles animation in/out
	/// </summary>
	/// <param name="direction">in = 1; out = -1</param>
	private IEnumerator ScaleAnimationRoutine(int direction)
	{		
		IsAnimating = true;
		
		// Scale in: the dialog first. Then, for an unowned item, the purchase button is added for
		// bolt rarities, or the store button, relabelled, for IAP items. Achievement items get no
		// button.
		if(direction > 0)
		{
			yield return GetComponent<ScaleAnimationEffect>().GetScaleInAnimation();
			
			if(!PlayerDataManager.Instance.PlayerHasContentItem(_info.ItemType, _info.ID))
			{
				if (_info.Rarity != Rarity.Achievement && _info.Rarity != Rarity.IAP) {
					yield return StartCoroutine (purchaseButton.GetComponent<ScaleAnimationEffect> ().GetScaleInAnimation ());
				} else if (_info.Rarity == Rarity.IAP) {
					storeButton.GetComponentInChildren<Text>(true).text = LocalizationManager.Instance.GetString("buy_from_shop");
					yield return StartCoroutine(storeButton.GetComponent<ScaleAnimationEffect>().GetScaleInAnimation());
				}
			}
		}
		else
		{
			// Scale out: each visible button in turn, in the order confirm, purchase, store, then
			// the dialog itself.
			if(confirmButton.gameObject.activeInHierarchy)
			{
				yield return StartCoroutine(confirmButton.GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation(true));
			}
			
			if(purchaseButton.gameObject.activeInHierarchy)
			{
				yield return StartCoroutine(purchaseButton.GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation(true));
			}

			if(storeButton.gameObject.activeInHierarchy)
			{
				yield return StartCoroutine(storeButton.GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation(true));
			}
			
			yield return GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation(true);
		}
		
		IsAnimating = false;
		
		yield break;
	}
	
	private IEnumerator PurchaseAnimation()
	{
		IsAnimating = true;
		
		// Crafting sequence: hide the purchase button, start the bolt rain without waiting for it,
		// schedule the unlock sound 1.5 s ahead, fire the fog, bolt and explosion particles, then
		// wait for the thumbnail animation.
		yield return StartCoroutine(purchaseButton.GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation(true));
		
		StartCoroutine(boltRain());
		
		SingletonBase<AudioManager>.Instance.FXPlayOneShot("Boltrain");

		// Invoke finds the method by its name string, so renaming playUnlockSound silently drops
		// the sound.
		Invoke("playUnlockSound",1.5f);
		
		craftBoltFog.Play();
		craftFog.Play();
		craftBoltSeparates.Play();
		craftFinishedExplosion.Play();
		
		yield return StartCoroutine(itemThumb.GetThumbAnimation());
		
		// Item-type word inserted into the new_x format; a car yields new_x filled with the
		// localized vehicle word, and types without a case use the literal Default.
		string replacementString = string.Empty;
		switch (_info.ItemType) 
		{
			case Utils.ItemType.Car:
				replacementString = LocalizationManager.Instance.GetString("vehicle");
				break;
			case Utils.ItemType.Helmet:
				replacementString = LocalizationManager.Instance.GetString("helmet");
				break;
			case Utils.ItemType.Level:
				replacementString = LocalizationManager.Instance.GetString("arena");
				break;
			default:
                replacementString = "Default";
                break;
		}

		descriptionText.text = LocalizationManager.Instance.GetFormattedString("new_x", new string[]{replacementString});
		itemSparkle.Play ();
		// The confirm button appears last; pressing it runs HideDialog, which grants the item.
		yield return StartCoroutine(confirmButton.GetComponent<ScaleAnimationEffect>().GetScaleInAnimation());
		
		
		IsAnimating = false;
		
		yield break;
	}

	private void playUnlockSound()
	{
		SingletonBase<AudioManager>.Instance.FXPlayOneShot("Item unlocked");
	}
	
	private IEnumerator boltRain()
	{
		ParticleSystem tmpPart = null;
		// Spawns 11 bolt particle instances at the thumbnail, 0.09 s apart (about one second in
		// total). Each is parented to the dialog with a whole-degree random Z rotation from 0 to
		// 359 and a unit local scale.
		int iterator = 11;
		while (iterator > 0)
		{
			tmpPart = Instantiate(craftBoltParticles, itemThumb.transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
			tmpPart.transform.parent = _transform;
			tmpPart.transform.rotation = Quaternion.Euler(new Vector3(0,0, Random.Range(0,360)));
			tmpPart.transform.localScale = Vector3.one;
			tmpPart.Play ();
		    iterator--;
			yield return new WaitForSeconds(0.09f);
		}
	}
	
	/// <summary>
	/// Inspector entry that maps a rarity to the text and outline colours Refresh applies.
	/// </summary>
	[System.Serializable]
	private struct InventoryDialogRarityColors
	{
		public Rarity rarity;
		public Color textColor;
		public Color strokeColor;
	}
}
