using UnityEngine;
using UnityEngine.UI;

/* This code is placed in the Prefab "MissionPoolItem"
 * This is a standard template for one menu item with a ring menu
 * It has an reference to its id and its connected mission pool.
 * It handles Rest Actions like setting the corresponding images or changing its size
 * (when it's highlighted)
 */
public class MissionPoolItem : MonoBehaviour {


	public int id;					// id of the menu item 
									//(in this case the count of this item inside the physical list representation)

	public Sprite normalSprite;     // Background image for normal states
	public Sprite highlightedSprite;// Background image when the item is highlighted

	public Image highlightImage;    // Highlight image for highlighted states

	public Image lockImage;			// Lock image

	public Text completedMissionsText;	// text to display missions currently completed/missions available in the pool
	public GameObject HCMissionTexts;

	public Text completedNormalMissionsText;	// text to display missions currently completed/missions available in the pool
	public Text completedHCMissionsText;

	public Text nameText;

	[System.NonSerialized]
	public Serializer.MissionPool pool;				// reference to the mission pool connected to this menu item

	public bool usesHighlightImage = false;         // is the highlight image used?

	public Sprite[] bgSprites;
	public GameObject glow;

	protected Canvas _canvas = null;                     // reference to the actual canvas
	public GameObject _content = null;                  // refernece to the content view
	private Image _image = null;                         // reference to the background image
	private Image _currentBgScreenImage = null;                  // refernece to the content view
	private Image _previousBgScreenImage = null;                         // reference to the background image
	private int _currentIndex;
	private int _previousIndex;
	private float _bgScreenTimer;
	private bool _highlighted = false;					// is the item highlighted?

	public float fullSize = 1f;        				// scale of the item when highlighted
	public float normalSize = 0.7f;    				// scale of the item when NOT highlighted
	private float _currentSize = 0.7f; 				// current scale of the item
	private float _scaleSpeed = 5f;    				// to create nice animations, items transform their size over time
	private float _targetSize = 0.7f;  				// target scale to change over time
	private float _bgScreenFadeTime = 0.1f;
	private float _bgScreenImageChangeTime = 2.0f;

	/// <summary>
	/// Requires pool to be assigned before Start and the first child to hold the content view.
	/// </summary>
	void Start()
	{
		this._canvas = this.gameObject.AddComponent<Canvas>();
		this._canvas.overrideSorting = true;

		this._content = this.transform.GetChild(0).gameObject;

		Image[] images = this.GetComponentsInChildren<Image>();

		foreach (Image image in images)
		{
			// The background and the screen image are found by their GameObject names, so renaming
			// them in the prefab breaks the lookup.
			if (image.name == "Image")
				this._image = image;
			else if (image.name == "ScreenBG")
				this._previousBgScreenImage = image;

			Animator animator = image.GetComponent<Animator>();
			if (animator != null)
				animator.Play(animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, Random.Range(0.0f, animator.GetCurrentAnimatorStateInfo(0).length));
		}

		if (this._previousBgScreenImage != null)
		{
			// A copy of the screen image is placed just above the original so the two can
			// cross-fade: the upper one fades in over the lower.
			this._currentBgScreenImage = Instantiate(_previousBgScreenImage);
			this._currentBgScreenImage.transform.SetParent(this._previousBgScreenImage.transform.parent);
			this._currentBgScreenImage.transform.SetSiblingIndex(this._previousBgScreenImage.transform.GetSiblingIndex() + 1);
			this._currentBgScreenImage.transform.position = this._previousBgScreenImage.transform.position;
			this._currentBgScreenImage.transform.localScale = this._previousBgScreenImage.transform.localScale;
		}

		if (this._highlighted) // is the item highlighted?
		{
			if (this.usesHighlightImage) // should the sprite or the image should be transformed?
			{
				if (this.highlightImage != null)
					this.highlightImage.enabled = true;
			}
			else // else transform the sprite
				this._image.sprite = this.highlightedSprite;

			_currentSize = this.fullSize;
			_targetSize = this.fullSize;
			this._content.transform.localScale = new Vector3(fullSize, fullSize, 1f);
		}
		else // else set the normal size and visuals
		{
			if (this.usesHighlightImage) // does the normal pool use an extra background image
			{
				if (this.highlightImage != null)
					this.highlightImage.enabled = false;
			}
			else
				this._image.sprite = this.normalSprite;

			_currentSize = this.normalSize;
			_targetSize = this.normalSize;
			this._content.transform.localScale = new Vector3(normalSize, normalSize, 1f);
		}

		if (this.pool.lockOpened) // if the lock is already opened
		{
			this.lockImage.gameObject.SetActive(false); // deactivate the lock image
            this.SetCompletedMissionTexts();
		}
		else
		{
			this.completedMissionsText.gameObject.SetActive(false); // deactivate the completed missions/ missions counter ui
			if (this.HCMissionTexts != null)
				this.HCMissionTexts.SetActive(false);
		}

		this.SetGlowColor();

		// The lower image starts on the last sprite and the upper on the first (index 0), so the
		// first swap continues the cycle in order.
		this._previousIndex = this.bgSprites.Length - 1;
		this._currentBgScreenImage.sprite = this.bgSprites[this._currentIndex];
		this._previousBgScreenImage.sprite = this.bgSprites[this._previousIndex];

		float variation = 0.2f;

		// Randomises the change interval by plus or minus 20 percent, e.g. 2 s becomes a value
		// between 1.6 s and 2.4 s.
		this._bgScreenImageChangeTime = _bgScreenImageChangeTime - _bgScreenImageChangeTime*variation + Random.Range(0.0f, _bgScreenImageChangeTime*2*variation);
		// A random start offset keeps pool cards from swapping their backgrounds at the same
		// moment.
		this._bgScreenTimer = Random.Range(0.0f, _bgScreenImageChangeTime * 0.8f);
	}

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
		else if (_targetSize < _currentSize) // if the current size is bigger than the target size
		{
			this._currentSize -= this._scaleSpeed * Time.deltaTime; // decrease the current size over time
			if (this._currentSize < this._targetSize) // if the current scale is smaller than the target scale
			{
				this._currentSize = this._targetSize; // set the target scale
			}

			this._content.transform.localScale = new Vector3(_currentSize, _currentSize, 1f); // transform the current scale to the UI element
		}

		this._bgScreenTimer -= Time.deltaTime;

		if (this._bgScreenTimer <= 0.0f)
		{
			// Adding the interval instead of resetting keeps the average rate even when a frame
			// overshoots.
			this._bgScreenTimer += this._bgScreenImageChangeTime;
			this._currentIndex++;
			if (this._currentIndex >= bgSprites.Length)
				this._currentIndex = 0;

            // The old top sprite moves down and the new one starts fully transparent on top, so no
            // blank frame appears.
            this._previousBgScreenImage.sprite = this._currentBgScreenImage.sprite;
			this._currentBgScreenImage.sprite = this.bgSprites[this._currentIndex];
			this._currentBgScreenImage.color = new Color(this._currentBgScreenImage.color.r, this._currentBgScreenImage.color.g, this._currentBgScreenImage.color.b, 0.0f);
		}

		// Alpha rises from 0 to 1 over the fade time after each swap, e.g. 0.05 s into a 0.1 s
		// fade gives 0.5.
		float alpha = Mathf.Clamp((this._bgScreenImageChangeTime - this._bgScreenTimer) / this._bgScreenFadeTime, 0.0f, 1.0f);
		this._currentBgScreenImage.color = new Color(this._currentBgScreenImage.color.r, this._currentBgScreenImage.color.g, this._currentBgScreenImage.color.b, alpha);
	}

	/// <summary>
	/// Does nothing visible when _image was not found in Start; the size target still only changes
	/// through this path.
	/// </summary>
	public void highlight(bool highlight)
	{
		_highlighted = highlight;

		if (this._image == null)
			return;

		if (highlight) // is the item highlighted?
		{
			if (usesHighlightImage) // should the sprite or the image should be transformed?
			{
				if (highlightImage != null)
					highlightImage.enabled = true;
			}
			else // else transform the sprite
				_image.sprite = highlightedSprite;

			_targetSize = fullSize;
		}
		else // else set the normal size and visuals
		{
			if (usesHighlightImage) // does the normal pool use an extra background image
			{
				if (highlightImage != null)
					highlightImage.enabled = false;
			}
			else
				_image.sprite = normalSprite;

			_targetSize = normalSize;
		}
	}

	public void Refresh()
	{
		if (this.pool.lockOpened) // if the lock is already opened
		{
			this.lockImage.gameObject.SetActive(false); // deactivate the lock image
			this.SetCompletedMissionTexts();
		}
		else
		{
			this.completedMissionsText.gameObject.SetActive(false); // deactivate the completed missions/ missions counter ui
			// Unlike Start, Refresh shows the lock image again for a closed pool and does not hide
			// HCMissionTexts.
			this.lockImage.gameObject.SetActive(true);
        }

		this.SetGlowColor();
	}

    private void SetCompletedMissionTexts()
    {
		var completedMissions = 0;

		var completedHCMissions = 0;

		// The counts are taken from the stadium's mission list, while the condition below compares
		// with pool.missions.Count.
		var list = SingletonBase<MissionManager>.Instance.StadiumManager.GetStadiumMissions(this.pool.id);

		foreach (var mission in list)
		{
			if (SingletonBase<MissionManager>.Instance.IsMissionCompleted(mission.MissionID))
			{
				completedMissions++;

				// A hardcore completion is counted only when the normal mission is also completed;
				// each mission must have a HardcoreVersion.
				if (SingletonBase<MissionManager>.Instance.IsMissionCompleted(mission.HardcoreVersion.MissionID))
					completedHCMissions++;
			}
		}

		// The split normal and hardcore counters are shown only for the listed stadium pools once
		// all normal missions are done.
		if (completedMissions >= this.pool.missions.Count && this.HCMissionTexts != null && (this.pool.id == Serializer.MissionPoolType.HardcoreStadium || this.pool.id == Serializer.MissionPoolType.HalloweenStadium || this.pool.id == Serializer.MissionPoolType.DinosaursStadium || this.pool.id == Serializer.MissionPoolType.ChristmasStadium || this.pool.id == Serializer.MissionPoolType.RobotsStadium || this.pool.id == Serializer.MissionPoolType.MotordromeStadium || this.pool.id == Serializer.MissionPoolType.AliensStadium || this.pool.id == Serializer.MissionPoolType.SummerStadium))
		{
			this.HCMissionTexts.SetActive(true);
			this.completedMissionsText.gameObject.SetActive(false);
		}
		else
		{
			if (this.HCMissionTexts != null)
				this.HCMissionTexts.SetActive(false);

			this.completedMissionsText.gameObject.SetActive(true);
		}

		// Shown as "completed/total", e.g. "7/10".
		this.completedMissionsText.text = completedMissions.ToString() + "/" + list.Length;

		if (this.completedNormalMissionsText != null && this.completedHCMissionsText != null)
		{
			this.completedNormalMissionsText.text = completedMissions.ToString() + "/" + list.Length;
			this.completedHCMissionsText.text = completedHCMissions.ToString() + "/" + list.Length;
		}
	}

	public void SetGlowColor()
    {
		if (this.glow == null)
			return;

		var glowImage = glow.GetComponent<Image>();

		// Glow colour: green when every mission is unlocked, blue while opened but not finished,
		// yellow when the player has enough keys to unlock, red otherwise.
		if (this.pool.lockOpened)
		{
			if (this.pool.missionsUnlocked >= this.pool.missions.Count)
				glowImage.color = new Color(0f / 255f, 215f / 255f, 132f / 255f);
			else
				glowImage.color = new Color(25f / 255f, 111f / 255f, 181f / 255f);
		}
		else if (this.pool.unlockPrice <= SingletonBase<PlayerDataManager>.Instance.PlayerData.keys)
			glowImage.color = new Color(255f / 255f, 212f / 255f, 73f / 255f);
		else
			glowImage.color = new Color(215f / 255f, 16f / 255f, 23f / 255f);
	}
}
