/*
 * Shows one promotion item as a speech bubble with localized text, up to two action buttons and an
 * optional video thumbnail with a replay button. Refresh loads an item and fills the buttons at
 * once, or, with useScaleAnimation, hides them while Update grows the bubble along scaleCurve and
 * calls SetupItems when the timer reaches 1. Hide plays the same curve backwards at double speed
 * and then deactivates the object. The _setupDone and _hiding flags choose which Update branch
 * runs.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class BobbleheadBubble : MonoBehaviour {

	public Text textElement;

	public GameObject button1;
	public Text button1Text;

	public GameObject button2;
	public Text button2Text;

	public GameObject replayImage;
	public Text replayText;

	public bool hideUnderlyingMenu;

	public SoundButton dismissButton;

	public Utils.PromotionItem item;

	private IMenuScreen _parentMenu;

	private MainMenu _mainMenu;

	private float _timer;

	public bool useScaleAnimation;

	public AnimationCurve scaleCurve;
	public float scaleSpeed = 1f;

	private bool _setupDone;
	
	private bool _hiding;

    /// <summary>
    /// A bubble placed in the scene without an item deactivates itself, and the parent menu is
    /// cached here for the button callbacks.
    /// </summary>
    void Start()
    {
        _parentMenu = GetComponentInParent<IMenuScreen>();

        if (item == null)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Setting _setupDone to true blocks the grow branch of Update, so only the shrink branch runs,
    /// starting from a timer of 0.
    /// </summary>
    public void Hide()
    {
        _timer = 0;
        _hiding = true;
        _setupDone = true;

        if (hideUnderlyingMenu)
        {
            GetMainMenu().ShowItemsFromUnderPromo(true);
        }
    }

    public void HideSelected()
    {
        BobbleheadController bubbleController = FindObjectOfType<BobbleheadController>();
        bubbleController.Hide();
    }

	public void Refresh(Utils.PromotionItem item)
	{
		gameObject.SetActive(true);
		
		item.OnShow();

		_timer = 0;
		_setupDone = false;
		_hiding = false;

		this.item = item;


		// Hides the menu items behind the bubble, and Hide shows them again.
		if (hideUnderlyingMenu)
		{
			GetMainMenu().ShowItemsFromUnderPromo(false);
		}

		if(dismissButton != null)
		{
			dismissButton.enabled = item.dismissable;
		}
			
		if(item.dismissable)
		{
			dismissButton.onClick.AddListener(new UnityEngine.Events.UnityAction(() => { GetComponentInParent<BobbleheadController>().DismissSelected(); }));
		}

		LocalizationManager lm = SingletonBase<LocalizationManager>.Instance;

		if(textElement != null)
		{
			if(item.textKeys != null && item.textKeys.Length > 0)
			{
				// With replace strings, only the first key is formatted. Otherwise every key is
				// looked up and given its own line, so two keys produce two lines.
				if(item.promotionItemDescriptionReplaceStrings != null && item.promotionItemDescriptionReplaceStrings.Length > 0)
				{
					textElement.text = lm.GetFormattedString(item.textKeys[0], item.promotionItemDescriptionReplaceStrings);
				}
				else
				{
					textElement.text = String.Empty;
					
					for( int i = 0; i < item.textKeys.Length; i++ )
					{
						textElement.text += lm.GetString( item.textKeys[i] ) + "\n";
					}				
				}
				textElement.gameObject.SetActive(true);
			}
			else
			{
				textElement.gameObject.SetActive(false);
			}
		}

		// The buttons and the thumbnail stay hidden until the grow animation finishes and Update
		// calls SetupItems.
		if(useScaleAnimation)
		{
			if(replayImage != null)
			{
				replayImage.SetActive(false);
			}
			if(button1 != null)
			{
				button1.SetActive(false);
			}
			if(button2 != null)
			{
				button2.SetActive(false);
			}
		}
		else
		{
			SetupItems();
		}
	}

	private MainMenu GetMainMenu()
	{
		if(_mainMenu == null)
		{
			_mainMenu = FindObjectOfType<MainMenu>();
		}
		return _mainMenu;
	}

	private void SetupItems()
	{
		LocalizationManager lm = SingletonBase<LocalizationManager>.Instance;

		if(item == null)
		{
			Debug.LogWarning("SetupItems called while item is null!");
			return;
		}

		// A button is shown only when the item has both a callback and a text key for it.
		if(item.btn1Delegate != null && item.btn1TextKey != null)
		{
			button1Text.text = lm.GetString(item.btn1TextKey);
			button1.SetActive(true);
		}
		else
		{
			button1.SetActive(false);
		}
		
		if(item.btn2Delegate != null && item.btn2TextKey != null)
		{
			button2Text.text = lm.GetString(item.btn2TextKey);
			button2.SetActive(true);
		}
		else if(button2 != null)
		{
			button2.SetActive(false);
		}
		
		if(item.loadedVideo != null)
		{
			replayImage.GetComponent<RawImage>().texture = item.loadedVideo.thumbImage;
			replayText.text = item.loadedVideo.title;

			replayImage.GetComponent<ConstantWiggleMovement>().Reset();

			replayImage.SetActive(true);			
		}
		else if(replayImage != null)
		{
			replayImage.SetActive(false);
		}

		_setupDone = true;
	}
	
	void Update () {
		if(!_setupDone && !_hiding && useScaleAnimation)
		{
			// scaleSpeed stretches time, so a scaleSpeed of 2 makes the grow last half a second.
			// The curve is sampled at the raw timer, which can pass 1 on the final frame.
			_timer += Time.deltaTime * scaleSpeed;
			float scale = scaleCurve.Evaluate(_timer);
			transform.localScale = new Vector3(scale, scale, 1);
			if(_timer >= 1)
			{
				SetupItems();
			}
		}
		else if (_hiding)
		{
			// Shrinking runs at twice scaleSpeed and samples the curve at 1 - _timer, so the
			// bubble retraces its grow curve in reverse. The timer is clamped to 1 so that the
			// last sample is the curve at 0.
			_timer += Time.deltaTime * scaleSpeed * 2;
			if(_timer >= 1)
			{
				_hiding = false;

                _timer = 1;

                gameObject.SetActive(false);
            }
			float scale = scaleCurve.Evaluate(1 - _timer);
			transform.localScale = new Vector3(scale, scale, 1);
		}

	}

	public void Btn1Selected()
	{
		item.btn1Delegate(_parentMenu);
	}

	public void Btn2Selected()
	{
		if(item.btn2Delegate != null)
		{
			item.btn2Delegate(_parentMenu);
		}
	}

	/// <summary>
	/// Runs the first button's callback, if there is one, before it plays the item's loaded video
	/// from its URL.
	/// </summary>
	public void ReplayButtonSelected()
	{
		if(item == null || item.loadedVideo == null)
		{
			return;
		}

		if(item.btn1Delegate != null)
		{
			item.btn1Delegate(_parentMenu);
		}

		Debug.Log(item.loadedVideo.videoURL);
		Everyplay.PlayVideoWithURL(item.loadedVideo.videoURL);
	}
}
