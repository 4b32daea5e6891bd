/*
 * Animates the bobblehead that delivers promotions. AppearAnimation asks PromotionManager for the
 * next item and, if one is ready, swings the body and the hand into place over appearTime. When
 * the swing ends, ShowBubble hands the item to a bubble and a looping wobble begins. Hide retracts
 * the bubble and plays the swing in reverse, after which the object deactivates. All motion runs
 * in FixedUpdate from _timer, _direction and _wobbleTimer, and a negative _wobbleTimer means no
 * wobble.
 */
using UnityEngine;
using System;

public class BobbleheadController : MonoBehaviour {

	public float rotation;
	public float appearTime = 0.4f;
	public float wobbleTime = 1f;
	public float wobbleAngle =  10f;

	public GameObject rotationPoint;
	public GameObject handRotationPoint;

	public GameObject torso;

	public Rigidbody2D head;

	private float _wobbleTimer = -1f;

	private BobbleheadBubble _bubble;

	public BobbleheadBubble defaultBubble;

	/// <summary>
	/// These are the start angles of the swing. The end angles are never assigned in this class, so
	/// they stay at 0.
	/// </summary>
	private float _startRotation = -60f;
	private float _handStartRotation = 90f;
	private float _endRotation;
	private float _handEndRotation;

	public AnimationCurve easingCurve;
	public AnimationCurve wobbleCurve;

	private float _timer;

	private bool _direction = true;
	private bool _hidden = true;

    public bool isHidden()
    {
        return _hidden;
    }

	public void AppearAnimation()
	{

		// During the tutorial, each listed step asks for one fixed promotion item by id. After the
		// tutorial, the weighted choice in PromotionManager picks the item.
		if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
		{
            TutorialSteps.Steps step = SingletonBase<PlayerDataManager>.Instance.GetCurrentTutorialStep();

            if (step == TutorialSteps.Steps.PlayPrizeMachineOne)
            {
			    GameManager.Instance.PromotionManager.SetupSpecificPromotionItem(46);
            }
            else if (step == TutorialSteps.Steps.PlayClassicMatch)
            {
                GameManager.Instance.PromotionManager.SetupSpecificPromotionItem(47);
            }
            else if (step == TutorialSteps.Steps.CraftVehicle)
            {
                GameManager.Instance.PromotionManager.SetupSpecificPromotionItem(48);
            }
            else if (step == TutorialSteps.Steps.PlayPrizeMachineTwo)
            {
                GameManager.Instance.PromotionManager.SetupSpecificPromotionItem(49);
            }
            else if (step == TutorialSteps.Steps.DailyChallenge)
            {
                GameManager.Instance.PromotionManager.SetupSpecificPromotionItem(50);
            }
		}
		else
		{
			GameManager.Instance.PromotionManager.SetupNextPromotionItem();
		}

        defaultBubble.gameObject.SetActive(true);

        // If no item is ready, nothing is animated and the bobblehead stays as it was.
        if (GameManager.Instance.PromotionManager.IsNextPromotionItemAvailable())
		{
			_timer = appearTime;
			_hidden = false;

			_direction = true;

			rotationPoint.transform.localEulerAngles = new Vector3(0, 0, _startRotation);

			handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, _handStartRotation);

			gameObject.SetActive(true);

            if (!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
            {
                TutorialSteps.Steps step = SingletonBase<PlayerDataManager>.Instance.GetCurrentTutorialStep();

                if (step == TutorialSteps.Steps.PlayPrizeMachineOne || step == TutorialSteps.Steps.PlayClassicMatch ||
                    step == TutorialSteps.Steps.CraftVehicle || step == TutorialSteps.Steps.PlayPrizeMachineTwo ||
                    step == TutorialSteps.Steps.DailyChallenge)
                    GetComponent<HighlightableTutorialObject>().HighLight();
            }

        }
	}

	public void DisappearAnimation()
	{
		_timer = appearTime;
		_direction = false;
		_wobbleTimer = -1;

        GetComponent<HighlightableTutorialObject>().Unhighlight();
    }
	
	void FixedUpdate () {

		// _timer counts down from appearTime. When it reaches zero, a forward swing shows the
		// bubble and starts the wobble, and a reverse swing deactivates the object.
		if(_timer > 0)
		{
			_timer -= Time.fixedDeltaTime;
			if(_timer <= 0)
			{
				_timer = 0;
				if(_direction == true)
				{
					ShowBubble();
					_wobbleTimer = 0;
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
			
			// rotationCoeff goes from 0 to 1 across the swing; with appearTime 0.4 and 0.1
			// remaining, it is 0.75 before easing. The angle is then interpolated from start to
			// end, or from end to start when retracting.
			float rotationCoeff = 1 - _timer / appearTime;

			rotationCoeff = easingCurve.Evaluate(rotationCoeff);

			if(_direction == true)
			{
				rotationPoint.transform.localEulerAngles = new Vector3(0, 0, _startRotation + rotationCoeff * (_endRotation - _startRotation));
				handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, _handStartRotation + rotationCoeff * (_handEndRotation - _handStartRotation));

            } 
			else
			{
				rotationPoint.transform.localEulerAngles = new Vector3(0, 0, _endRotation + rotationCoeff * (_startRotation - _endRotation));
				handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, _handEndRotation + rotationCoeff * (_handStartRotation - _handEndRotation));

			}
		}

		if(_wobbleTimer >= 0)
		{
			_wobbleTimer += Time.fixedDeltaTime;
			if(_wobbleTimer >= wobbleTime)
			{
				// Subtracting wobbleTime instead of resetting to zero keeps the wobble looping
				// with period wobbleTime.
				_wobbleTimer -= wobbleTime;
			}
			
			float rotationCoeff = _wobbleTimer / wobbleTime;

			rotationCoeff = wobbleCurve.Evaluate(rotationCoeff);
			
			// The body and the hand sway in opposite directions, each across wobbleAngle centred
			// on its resting angle, so a wobbleAngle of 10 gives -5 to +5.
			rotationPoint.transform.localEulerAngles = new Vector3(0, 0, _endRotation + wobbleAngle * -0.5f + rotationCoeff * wobbleAngle);
			handRotationPoint.transform.localEulerAngles = new Vector3(0, 0, _handEndRotation + wobbleAngle * 0.5f - rotationCoeff * wobbleAngle);
		}
	}

	private void ShowBubble()
	{
		Debug.Log("showing bubble");

		if(GameManager.Instance.PromotionManager.IsNextPromotionItemAvailable()){
            Utils.PromotionItem item = GameManager.Instance.PromotionManager.GetNextPromotionItem();
            // An item with a prefab name gets a newly instantiated bubble at the default bubble's
            // position. Other items reuse the default bubble, and any earlier prefab bubble is
            // destroyed.
            if (item.bubblePrefabName != null)
            {
                defaultBubble.gameObject.SetActive(false);
                GameObject prefabInstantiated = (GameObject)Instantiate(Resources.Load(item.bubblePrefabName));
                prefabInstantiated.transform.position =  defaultBubble.transform.position;
                prefabInstantiated.transform.SetParent(defaultBubble.transform.parent);
                _bubble = prefabInstantiated.GetComponent<BobbleheadBubble>();
            }
			else if(_bubble != defaultBubble)
            {
				if(_bubble != null)
                {
					Destroy(_bubble.gameObject);
				}
				_bubble = defaultBubble;
			}

			_bubble.Refresh(item);
			
			// Consuming clears the pending item, so the next AppearAnimation has to set up a new
			// one.
			GameManager.Instance.PromotionManager.ConsumeNextPromotionItem();
		}
	}

	public void Hide()
	{
		if(_hidden)
		{
			return;
		}

		// There is nothing to retract until a bubble has been shown.
		if(_bubble == null)
		{
			return;
		}

		_bubble.Hide();

		DisappearAnimation();
		_hidden = true;
	}

	public void HeadTouched()
	{
		float forceP = 15f;
		// Applies an impulse of 15 at an angle between -90 and -36 degrees, which pushes the head
		// down and to the right.
		float angleD = UnityEngine.Random.Range(-Mathf.PI / 2, -Mathf.PI / 5);
		Vector2 forceV = new Vector2(forceP * Mathf.Cos(angleD), forceP * Mathf.Sin(angleD) );
		head.AddForce(forceV, ForceMode2D.Impulse);
	}

	public void DismissSelected()
	{
		if(_bubble.item.dismissable)
		{
			Hide();
		}
	}

}
