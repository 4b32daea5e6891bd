using UnityEngine;
using UnityEngine.UI;		//To use UI stuff

/* This code is placed in the Prefab "MissionItem"
 * This is a standard template for one item inside an UI-Listview
 * It has an reference to its id and its connected mission.
 * It handles Rest Actions like setting the corresponding images or hiding the mission, or changing its size
 * (when it's highlighted)
 */
public class MissionItem : MonoBehaviour
{
	public int id;                          // id of the menu item 
                                            //(in this case the count of this item inside the physical list representation)
	[HideInInspector]
	public RuntimeMission mission;          // mission which the item is connected to
	[HideInInspector]
	public bool locked;						// is the mission locked?

	public Text nameText;
	public Text descriptionText;
	public Text closedPrizeText;
	public Text openPrizeText;
	public Text indexText;

	public GameObject closedChest;
	public GameObject openChest;
	public GameObject openChestTop;

	public GameObject lockIcon;

	public GameObject giftBase;
	public GameObject keyBase;
	public GameObject gift;
	public GameObject key;
	public GameObject giftCheckMark;
	public GameObject keyCheckMark;

	public GameObject staticEffect;
	public GameObject borderEffect;

	public GameObject rareBorder;
	public GameObject legendaryBorder;
	public GameObject achievementBorder;

	public GameObject normalCardBase;
	public GameObject hcCardBase;

	public Sprite normalKeyBaseSprite;
	public Sprite normalGiftBaseSprite;

	public Sprite hcKeyBaseSprite;
	public Sprite hcGiftBaseSprite;

	public GameObject goldenChest;
	public GameObject goldenRibbonCard;

	public bool staticContent = false;
	public GameObject skipButton;
	[HideInInspector]
	public Button playMissionButton;

	protected Canvas _canvas = null;                     // reference to the actual canvas
	private GameObject _content = null;                  // reference to the content view
	private Image _image = null;                         // reference to the background image
	private const bool HIDE_REWARDS = false;
	private const bool DISABLE_SCREEN_STATIC = true;
	private bool _highlighted = false;					// is the item highlighted?
	private bool _lastMission = false;          // is the item the last in the mission pool?

	public float fullSize = 1f;        				// scale of the item when highlighted
	public float normalSize = 0.7f;    				// scale of the item when NOT highlighted
	private float _currentSize = 0.7f; 				// current scale of the item
	private float _scaleSpeed = 5f;    				// to create nice animations, items transform their size over time
	private float _targetSize = 0.7f;  				// target scale to change over time

	private void Awake()
	{
		this._image = this.GetComponentInChildren<Image>();
	}

	/// <summary>
	/// Start runs after Awake and after the creator has set mission, locked and id, so everything
	/// derived from them is read here rather than in Awake.
	/// </summary>
	void Start()
	{
		// Each card gets its own Canvas with overrideSorting so its draw order is independent of
		// its siblings in the list.
		this._canvas = this.gameObject.AddComponent<Canvas>();
		this._canvas.overrideSorting = true;
		this._content = this.transform.GetChild(0).gameObject;

		if (this.nameText != null)
		{
			this.nameText.font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();
		}

		if (this.descriptionText != null)
		{
			this.descriptionText.font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();
		}

		var gameManager = SingletonBase<GameManager>.Instance;

		var completed = false;

		if (this.mission != null)
			completed = SingletonBase<MissionManager>.Instance.IsMissionCompleted(this.mission.MissionID);

		// The card counts as the last mission only when its mission is the final entry of the
		// current pool's list; an empty missions list would make this index -1 and throw.
		this._lastMission = this.mission != null && gameManager.CurrentMissionPool != null && gameManager.CurrentMissionPool.missions[gameManager.CurrentMissionPool.missions.Count - 1] == this.mission;


		// A GraphicRaycaster is needed because the added Canvas stops the parent's raycaster from
		// reaching this card's buttons.
		this.gameObject.AddComponent<GraphicRaycaster>();

		// Re-applies any highlight set before Start, now that _content exists.
		this.Highlight(this._highlighted);

		// Snaps straight to the target scale so the card does not animate from 0.7 on first show.
		this._currentSize = this._targetSize;
		this._content.transform.localScale = new Vector3(this._currentSize, this._currentSize, 1f);

		if (this.staticEffect != null)
		{
			this.staticEffect.SetActive(false);
			var animator = this.staticEffect.GetComponent<Animator>();
			if (animator != null)
				animator.Play(animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, Random.Range(0.0f, animator.GetCurrentAnimatorStateInfo(0).length));
		}

		if (!this.staticContent && this.mission != null)
		{
			// Colour priority is locked (red) over completed (green) over superstar (purple) over
			// the default blue.
			if (this.locked)
				this.SetCardColor(new Color(215f / 255f, 16f / 255f, 23f / 255f));
			else if (completed)
				this.SetCardColor(new Color(0f / 255f, 215f / 255f, 132f / 255f));
			else if (this.mission.IsSuperstarMission)
				this.SetCardColor(new Color(205f / 255f, 136f / 255f, 241f / 255f));
			else
				this.SetCardColor(new Color(25f / 255f, 111f / 255f, 181f / 255f));

			this.SetDecorations();
		}
	}

	/// <summary>
	/// Refreshes texts, colours, chest state and decorations from the current mission state; static
	/// cards are left untouched.
	/// </summary>
	public void ResetCardInfo()
	{
		if (this.staticContent)
			return;

		var completed = false;

		if (this.mission != null)
			completed = SingletonBase<MissionManager>.Instance.IsMissionCompleted(this.mission.MissionID);

		if (this.locked) // is the level locked?
		{
			// A locked card hides its real name and description; descriptionText is not
			// null-checked on this path, unlike the unlocked one.
			this.nameText.text = SingletonBase<LocalizationManager>.Instance.GetString("locked");
			descriptionText.gameObject.SetActive(false);

			this.SetCardColor(new Color(215f / 255f, 16f / 255f, 23f / 255f));

			if (this.lockIcon != null)
				this.lockIcon.SetActive(true);
		}
		else // else set the specific missions info
		{
			if (this.mission != null)
			{
				this.nameText.text = SingletonBase<LocalizationManager>.Instance.GetString(this.mission.MissionName);

				// Missions with replace strings are formatted with them, otherwise the description
				// key is looked up as a plain string.
				if (this.mission.MissionDescriptionReplaceStrings != null && this.descriptionText != null)
				{
					this.descriptionText.gameObject.SetActive(true);
					this.descriptionText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString(this.mission.MissionDescrption, this.mission.MissionDescriptionReplaceStrings);
				}
				else if (this.descriptionText != null)
				{
					this.descriptionText.gameObject.SetActive(true);
					this.descriptionText.text =  SingletonBase<LocalizationManager>.Instance.GetString(this.mission.MissionDescrption);
				}

				if (completed)
					this.SetCardColor(new Color(0f / 255f, 215f / 255f, 132f / 255f));
				else if (this.mission.IsSuperstarMission)
					this.SetCardColor(new Color(205f / 255f, 136f / 255f, 241f / 255f));
				else
					this.SetCardColor(new Color(25f / 255f, 111f / 255f, 181f / 255f));

				if (this.lockIcon != null)
					this.lockIcon.SetActive(false);

			}
		}

		if (this.mission != null)
		{
			// Shown reward is the base coin reward times the game's reward multiplier, e.g. 50
			// coins with a multiplier of 2 shows 200.
			int reward = SingletonBase<MissionManager>.Instance.CoinRewardAmount(this.mission) * SingletonBase<GameManager>.Instance.GetRewardMultiplier();
			if (this.openPrizeText != null)
				this.openPrizeText.text = reward.ToString();
			if (this.closedPrizeText != null)
				this.closedPrizeText.text = reward.ToString();

			// The chest is shown open while the mission is currently complete and closed
			// otherwise; the open chest and its top are toggled only as a pair.
			if (SingletonBase<MissionManager>.Instance.IsCurrentlyComplete(this.mission))
			{
				if (this.closedChest != null)
					this.closedChest.SetActive(false);

				if (this.openChest != null && this.openChestTop != null)
				{
					this.openChest.SetActive(true);
					this.openChestTop.SetActive(true);
				}
			}
			else
			{
				if (this.openChest != null && this.openChestTop != null)
				{
					this.openChest.SetActive(false);
					this.openChestTop.SetActive(false);
				}

				if (this.closedChest != null)
					this.closedChest.SetActive(true);
			}
		}

		this.SetDecorations();
	}

	/// <summary>
	/// Both staticEffect and borderEffect must be assigned and hold an Image, or this throws.
	/// </summary>
	private void SetCardColor(Color c)
	{
		this.staticEffect.GetComponent<Image>().color = c;
		this.borderEffect.GetComponent<Image>().color = c;
	}

	private void SetDecorations()
	{
		if (this.mission == null)
			return;

		var completed = false;

		if (this.mission != null)
			completed = SingletonBase<MissionManager>.Instance.IsMissionCompleted(this.mission.MissionID);

		// Gift and key rewards come from the MissionManager rather than the mission, so every card
		// shows the same reward icons; only the check marks depend on this mission.
		var keys = SingletonBase<MissionManager>.Instance.KeyRewardAmount();

		if (SingletonBase<MissionManager>.Instance.HasGiftReward())
		{
			this.giftBase.SetActive(true);

			if (completed)
			{
				this.gift.SetActive(false);
				this.giftCheckMark.SetActive(true);
			}
			else
			{
				this.gift.SetActive(true);
				this.giftCheckMark.SetActive(false);
			}
		}
		else
			this.giftBase.SetActive(false);

		if (keys > 0)
		{
			this.keyBase.SetActive(true);

			if (completed)
			{
				this.key.SetActive(false);
				this.keyCheckMark.SetActive(true);
			}
			else
			{
				this.key.SetActive(true);
				this.keyCheckMark.SetActive(false);
			}
		}
		else
			this.keyBase.SetActive(false);
		
		this.rareBorder.SetActive(this.mission.Rarity == Rarity.Rare);
		// Boss missions share the legendary border.
		this.legendaryBorder.SetActive(this.mission.Rarity == Rarity.Legendary || this.mission.Rarity == Rarity.Boss);
		this.achievementBorder.SetActive(this.mission.Rarity == Rarity.Achievement);


		if (this.mission.EpicBorder)
		{
			if (this.goldenChest != null)
				this.goldenChest.SetActive(true);

			if (this.goldenRibbonCard != null)
				this.goldenRibbonCard.SetActive(true);
		}
		else
		{
			if (this.goldenChest != null)
				this.goldenChest.SetActive(false);

			if (this.goldenRibbonCard != null)
				this.goldenRibbonCard.SetActive(false);
		}
	}

	/// <summary>
	/// Moves the scale toward the target at 5 units per second and clamps at the target; going from
	/// 0.7 to 1 takes about 0.06 s.
	/// </summary>
	void Update()
	{
		if (this._targetSize > this._currentSize) // if the current size is smaller than the target size
		{
			this._currentSize += this._scaleSpeed * Time.deltaTime; // increase the current size over time
			if (this._currentSize > this._targetSize) // if the current scale is bigger than the target scale
			{
				this._currentSize = this._targetSize; // set the target scale
			}

			this._content.transform.localScale = new Vector3(this._currentSize, this._currentSize, 1f); // transform the current scale to the UI element
		}
		else if (this._targetSize < this._currentSize) // if the current size is bigger than the target size
		{
			this._currentSize -= this._scaleSpeed * Time.deltaTime; // decrease the current size over time
			if (this._currentSize < this._targetSize) // if the current scale is smaller than the target scale
			{
				this._currentSize = this._targetSize; // set the target scale
			}

			this._content.transform.localScale = new Vector3(this._currentSize, this._currentSize, 1f); // transform the current scale to the UI element
		}
	}

	/// <summary>
	/// Only records the state when _image is missing, so Start can apply it later through its own
	/// call.
	/// </summary>
	public void Highlight(bool highlight)
	{
		this._highlighted = highlight;
		if (this._image == null)
			return;

		if (highlight) // is the item highlighted?
		{
			this._targetSize = this.fullSize;
			this.staticEffect.SetActive(false);

			// The skip button appears only on the newest unlocked mission of its track (normal or
			// hardcore), when it is unlocked, not completed and not the pool's last mission.
			if (!this.locked && this.skipButton != null && this.mission != null && !SingletonBase<MissionManager>.Instance.IsMissionCompleted(this.mission.MissionID) && !this._lastMission)
			{
				if (!this.mission.IsHardCoreVersion && this.id == SingletonBase<GameManager>.Instance.CurrentMissionPool.missionsUnlocked - 1)
					this.skipButton.SetActive(true);
				else if (this.mission.IsHardCoreVersion && this.id == SingletonBase<GameManager>.Instance.CurrentMissionPool.hardcoreMissionsUnlocked - 1)
					this.skipButton.SetActive(true);
			}
			else if (this.skipButton != null)
				this.skipButton.SetActive(false);

		}
		else // else set the normal size
		{
			this._targetSize = this.normalSize;
			this.staticEffect.SetActive(false);

			if (this.skipButton != null)
				this.skipButton.SetActive(false);
		}
	}

	public void SkipButtonSelected()
	{
		var menuHandler = this.GetComponentInParent<MenuHandler>();

		var rw = this.GetComponentInParent<MissionRingView>();

		// Skipping is offered only once nextMissionSkipTime has passed; otherwise the info popup
		// is shown instead.
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData.nextMissionSkipTime.CompareTo(System.DateTime.Now) < 0)
		{
			var popUp = menuHandler.GetPopup(Utils.Popups.SkipMissionPopup);

			Popup.BtnDelegate cancelBtn = delegate ()
			{
				popUp.Hide();
				rw.touchEnabled = true;
			};

			Popup.BtnDelegate okBtn = delegate ()
			{
				popUp.Hide();
				SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.SkipMission, "MissionSkip");
				rw.touchEnabled = true;
			};

			// Touch on the ring view is disabled while the popup is open and re-enabled by every
			// button that closes it.
			rw.touchEnabled = false;
			rw.CancelAllTouches();

			popUp.Init(SingletonBase<LocalizationManager>.Instance.GetString("skip_mission"), SingletonBase<LocalizationManager>.Instance.GetString("watch_ad_to_skip"), string.Empty, string.Empty, string.Empty, null, default(Vector2), cancelBtn, okBtn, -1f);

			menuHandler.ShowPopup(popUp);
		}
		else
		{
			var popUp = menuHandler.GetPopup(Utils.Popups.Info);
			rw.touchEnabled = false;

			Popup.BtnDelegate cancelBtn = delegate ()
			{
				popUp.Hide();
				rw.touchEnabled = true;
			};

			rw.CancelAllTouches();

			popUp.Init(SingletonBase<LocalizationManager>.Instance.GetString("whoops"), SingletonBase<LocalizationManager>.Instance.GetString("already_skipped"), string.Empty, string.Empty, string.Empty, null, default(Vector2), cancelBtn, null, -1f);

			menuHandler.ShowPopup(popUp);
		}
	}
}
