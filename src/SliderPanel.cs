/*
 * Computes six vertical slots from the canvas height and runs timed slide-in animations for the
 * bars placed in them. Each SlideAction waits its delay and then, unless cancelled, activates its
 * bar at its slot with alpha 0. It fires the animator trigger at end of frame and restores alpha a
 * frame later. RunSlideAction keeps each action it starts. On a round start, HideBars cancels the
 * actions still waiting, forgets all of them and deactivates the six bars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * Manages the appearance of Sliders from the right of the screen.
 */
public partial class SliderPanel : MonoBehaviour
{
	public GameObject canvasObj;
	public Slider winPrizesBar;
	public Slider watchAdBar;
	public Slider viewReplayBar;
	public Slider scoreBar;
	public Slider missionCompleteBar;
	public Slider buyFromStoreBar;
	private Slider[] bars;
	
	public UnityEngine.UI.Button watchAdButton;
	public UnityEngine.UI.Image watchAdImage;
	public Sprite watchAdImageDisabled;
	public Sprite watchAdImageEnabled;

	public UnityEngine.UI.Button viewReplayButton;

	/// <summary>
	/// Bar slots, worked out from the canvas height in Start: position0 lies below the lowest slot,
	/// position1, position3 and position5 are the bottom, middle and top, and position2 and
	/// position4 are halfway between them.
	/// </summary>
	public Vector3 position0;
	public Vector3 position1;
	public Vector3 position2;
	public Vector3 position3;
	public Vector3 position4;
	public Vector3 position5;
	
	/// <summary>
	/// Holds the actions started since the last HideBars; only those still in their delay can be
	/// cancelled.
	/// </summary>
	private List<SlideAction> actions;

	public void RunSlideAction(SlideAction slideAction)
	{
		actions.Add(slideAction);
		StartCoroutine(slideAction.Run());
	}

	void Awake()
	{
		actions = new List<SlideAction>(3);
		bars = new Slider[] { viewReplayBar, winPrizesBar, scoreBar, watchAdBar, missionCompleteBar, buyFromStoreBar };
	}

	void Start()
	{
		Debug.Log("Everyplay banner: gotVideo = " + GameManager.Instance.EveryplayManager.GotVideo + " IsEnabled = " + GameManager.Instance.EveryplayManager.IsEnabled);
		if ( GameManager.Instance.EveryplayManager.IsEnabled )
		{
			viewReplayButton.interactable = true;
		}
		else
		{
			viewReplayButton.interactable = false;
		}
		
		// Start overwrites all six slots. For a canvas 1000 high, the bottom is 350, the top is
		// 900 and the offset is about 183.3. That gives position1 = 350, position3 ≈ 533.3,
		// position5 ≈ 716.7, position2 ≈ 441.7 and position4 = 625. position0 = 350 − 91.7 × 1.5 ≈
		// 212.5.
		float height = canvasObj.GetComponent<RectTransform>().sizeDelta.y;
		float minBottom = height * 0.35f;
		float maxTop = height * 0.9f;
		float offset = ( maxTop - minBottom ) / 3;
		
		position1 = new Vector2( 0, minBottom ); //winPrizesBar bottom
		position3 = new Vector2( 0, minBottom + offset ); // scoreBar middle
		position5 = new Vector2( 0, minBottom + offset * 2); // watchAdbar top
		
		position2 = position1 + ( position3 - position1 ) / 2; // winPrizesBar middle
		position4 = position3 + ( position5 - position3 ) / 2; // scoreBar top
		position0 = new Vector2( 0, minBottom - (position2.y - position1.y ) * 1.5f ); // winPrizesBar offscreen
		
		// Every bar starts hidden, so a bar appears only through a slide action.
		HideBars();
	}

	void OnEnable()
	{
		BaseScene.GameStateChanged += GameStateChanged;
	}
	
	void OnDisable()
	{
		BaseScene.GameStateChanged -= GameStateChanged;
	}
	
	/// <summary>
	/// Enables or disables the watch-ad button, showing the matching sprite on its image.
	/// </summary>
	public void ToggleWatchAdBar(bool isEnabled)
	{
		watchAdButton.interactable = isEnabled;
		watchAdImage.sprite = isEnabled ? watchAdImageEnabled : watchAdImageDisabled;
	}
	
	private void HideBars()
	{
		foreach (var a in actions)
		{
			// Actions already past their delay are left to finish their animation.
			if (!a.HasStarted)
			{
				a.Cancel();
			}
		}
		
		// A cancelled action's coroutine keeps running after the list is cleared, but it ends
		// after its delay without showing the bar.
		actions.Clear();
		
		winPrizesBar.gameObject.SetActive(false);
		watchAdBar.gameObject.SetActive(false);
		viewReplayBar.gameObject.SetActive(false);
		scoreBar.gameObject.SetActive(false);
		missionCompleteBar.gameObject.SetActive(false);
		buyFromStoreBar.gameObject.SetActive(false);
	}
	
	private void GameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
		case GameStateEvent.RoundStarted:
			HideBars();
			break;
		case GameStateEvent.RoundEnded:
			break;
		case GameStateEvent.GameStarted:
			break;
		case GameStateEvent.GameEnded:
			break;
		}
	}

	public partial class SlideAction
	{
		private GameObject target;
		private string animation;
		private float delay;
		private bool canceled;
		private Vector3 position;
		
		public SlideAction(Slider target, string animation, float delay, Vector3 position)
		{
			this.target = target.gameObject;
			this.animation = animation;
			this.delay = delay;
			this.position = position;
			this.HasStarted = false;
			this.canceled = false;
		}
		
		public bool HasStarted { get; private set; }
		
		public IEnumerator Run()
		{
			// WaitForSeconds uses scaled time, so the delay does not elapse while the time scale
			// is zero.
			yield return new WaitForSeconds(delay);
			if (!canceled)
			{
				HasStarted = true;
				
				// The target needs a CanvasGroup and an Animator. Alpha stays 0 from activation
				// until one frame after the trigger, so the bar is not drawn at its slot before it
				// slides in.
				CanvasGroup cg = target.GetComponent<CanvasGroup>();
				
				target.SetActive(true);
				target.GetComponent<RectTransform>().anchoredPosition = position;
				cg.alpha = 0;
				yield return new WaitForEndOfFrame();
				
				target.GetComponent<Animator>().SetTrigger(animation);

				yield return 0;
				cg.alpha = 1;
			}
		}
		
		public void Cancel()
		{
			canceled = true;
		}
	}
	
	public class Animations
	{
		/// <summary>
		/// Trigger names passed to SlideAction; they have to match the triggers on the bars'
		/// animators.
		/// </summary>
		public static string slideInFromLeft = "SlideInFromLeft";
		public static string slideInFromRight = "SlideInFromRight";
	}
}
