/*
 * Steers a computer-driven car in football levels toward either the ball or the red goal, read
 * from the scene's ScoreCounter, returning -1, 0 or 1 per GetControl call. It uses the same
 * take-down recovery as the general AI controller, but with an 80 degree flipping angle. When the
 * car's head is above its target, the drive is throttled to short pulses. Opponents are tracked
 * through the static BaseScene events, so Destroy must be called to unsubscribe.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIFootballController : ICarController
{
	private GameObject myGameObject;
	
	private Rigidbody2D myHead;
	
	private CarBehavior myCarBehaviour;
	
	private Rigidbody2D myBody;
	
	private ScoreCounter scoreCounter;
	
	private List<CarBehavior> opponentCarBehaviours;
	
	private float startMovingDelay;
	
	private float _timer1;
	
	private float _timer2;
	
	private float takeDownDirection;
	
	private float takeDownTimer;
	
	private int controlFrame;
	
	/// <summary>
	/// The position within a repeating cycle of pwmWidth calls, which PwmControl compares against.
	/// </summary>
	private int pwmPosition;
	
	private string levelType = string.Empty;
	
	private float flippingAngle = 80f;
	
	private float flippingTolerance = 10f;
	
	private float onAirStabilizeAngle = 20f;
	
	private float levelAngle = 2f;
	
	private float opponentCloseDistanceSq = 3600f;
	
	private float takeDownTime = 0.5f;
	
	private int framesPerControl = 2;
	
	private int pwmOneFrames = 1;
	
	private int pwmWidth = 40;
	
	public AIFootballController(GameObject owner, List<CarBehavior> cars, string levelType)
	{
		this.myGameObject = owner;
		this.myCarBehaviour = owner.GetComponent<CarBehavior>();
		this.myHead = this.myCarBehaviour.Helmet;
		this.myBody = this.myCarBehaviour.Body;
		this.levelType = levelType;
		this.opponentCarBehaviours = new List<CarBehavior>(1);
		for (int i = 0; i < cars.Count; i++)
		{
			this.CarAdded(cars[i]);
		}
		BaseScene.CarAdded += new BaseScene.CarAddedEventHandler(this.CarAdded);
		BaseScene.CarRemoved += new BaseScene.CarRemovedEventHandler(this.CarRemoved);
		// Looked up once here, while GetControl reads the ball and goal through it on every call,
		// so a ScoreCounter must exist when the controller is built.
		this.scoreCounter = GameObject.FindObjectOfType<ScoreCounter>();
	}
	
	public float GetControl()
	{
		Vector3 myPosition = this.myHead.position;
		Vector3 targetPosition = Vector3.zero;
		// Advanced before any early return so the pulse cycle counts on every call, running 0 to
		// 39 with the default width of 40.
		this.pwmPosition++;
		if (this.pwmPosition >= this.pwmWidth)
		{
			this.pwmPosition = 0;
		}
		Vector3 ballPosition = this.scoreCounter.ball.transform.position;
		Vector3 goalPosition = this.scoreCounter.redGoal.transform.position;
		// When the car is more than 30 units to the right of the ball it targets the ball;
		// otherwise it targets the goal.
		if (myPosition.x > ballPosition.x + 30f)
		{
			targetPosition = ballPosition;
		}
		else
		{
			targetPosition = goalPosition;
		}
		// After 0.5 s of accumulated tilt at 90 degrees or more, the car keeps countering until it
		// is within 2 degrees of level.
		if (this.takeDownTimer >= this.takeDownTime)
		{
			if (this.takeDownDirection >= 0f)
			{
				if (this.myBody.rotation > -this.levelAngle)
				{
					this.takeDownTimer = 0f;
				}
				return -1f;
			}
			if (this.myBody.rotation < this.levelAngle)
			{
				this.takeDownTimer = 0f;
			}
			return 1f;
		}
		else
		{
			if (myPosition.x > targetPosition.x && this.myBody.rotation >= -this.flippingAngle && this.myCarBehaviour.IsOnGround())
			{
				// When the head is more than 5 units above the target, the drive is pulsed instead
				// of held at 1.
				if (myPosition.y > targetPosition.y + 5f)
				{
					return this.PwmControl(0.04f);
				}
				return 1f;
			}
			else
			{
				if (myPosition.x <= targetPosition.x && this.myBody.rotation <= this.flippingAngle && this.myCarBehaviour.IsOnGround())
				{
					return -1f;
				}
				if (this.myBody.rotation >= this.flippingAngle + this.flippingTolerance)
				{
					this.takeDownTimer += Time.deltaTime;
					this.takeDownDirection = -1f;
					return 1f;
				}
				if (this.myBody.rotation < -this.flippingAngle - this.flippingTolerance)
				{
					this.takeDownTimer += Time.deltaTime;
					this.takeDownDirection = 1f;
					return -1f;
				}
			}
		}
		return 0f;
	}
	
	public void Destroy()
	{
		BaseScene.CarAdded -= new BaseScene.CarAddedEventHandler(this.CarAdded);
		BaseScene.CarRemoved -= new BaseScene.CarRemovedEventHandler(this.CarRemoved);
	}
	
	private void CarAdded(CarBehavior carScript)
	{
		if (carScript.gameObject == this.myGameObject)
		{
			return;
		}
		if (carScript.GetPlayer() != this.myCarBehaviour.GetPlayer())
		{
			this.opponentCarBehaviours.Add(carScript);
		}
	}
	
	private void CarRemoved(CarBehavior carScript)
	{
		if (carScript == this.myGameObject)
		{
			return;
		}
		if (carScript.GetPlayer() != this.myCarBehaviour.GetPlayer())
		{
			this.opponentCarBehaviours.Remove(carScript);
		}
	}
	
	/// <summary>
	/// Returns 1 for positions 0 through floor(pwmWidth × speed) of each cycle and 0 otherwise.
	/// With width 40 and speed 0.04, onFrames is floor(1.6) = 1, so 2 of every 40 calls return 1.
	/// </summary>
	private float PwmControl(float speed)
	{
		int onFrames = (int)Mathf.Floor((float)this.pwmWidth * speed);
		if (this.pwmPosition <= onFrames)
		{
			return 1f;
		}
		return 0f;
	}
}
