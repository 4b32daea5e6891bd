/*
 * Chooses a steering value of -1, 0 or 1 for a computer-driven car on each GetControl call, based
 * on the nearest opposing helmet, the car's body rotation and ground contact. The constructor
 * fills the opponent list from the given cars, and the static BaseScene car events keep it current
 * after that, so Destroy must be called to drop those subscriptions. Several timers persist
 * between calls, so the result depends on how long a situation has lasted and not only on the
 * current frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIController : ICarController
{
	private GameObject myGameObject;
	
	private Rigidbody2D myHead;
	
	private CarBehavior myCarBehaviour;
	
	private Rigidbody2D myBody;
	
	/// <summary>
	/// Holds only cars of other players; CarAdded filters out the own car and same-player cars.
	/// </summary>
	private List<CarBehavior> opponentCarBehaviours;
	
	private float startMovingDelay;
	
	/// <summary>
	/// Seconds accumulated while the nearest opponent is within 40 units. Only the stuck-recovery
	/// path in GetControl clears it, so time adds up across separate close encounters.
	/// </summary>
	private float _timer1;
	
	private float _timer2;
	
	private float takeDownDirection;
	
	/// <summary>
	/// Sums seconds spent tilted past flippingAngle plus flippingTolerance, which is 50 degrees by
	/// default. takeDownDirection records which side the tilt was on.
	/// </summary>
	private float takeDownTimer;
	
	private int controlFrame;
	
	private string levelType = string.Empty;
	
	private float flippingAngle = 40f;
	
	private float flippingTolerance = 10f;
	
	private float onAirStabilizeAngle = 20f;
	
	private float levelAngle = 2f;
	
	/// <summary>
	/// A squared distance, so 3600 means 60 units; GetControl raises it to 22500, which is 150
	/// units, on Circuit levels.
	/// </summary>
	private float opponentCloseDistanceSq = 3600f;
	
	private float takeDownTime = 0.5f;
	
	private int framesPerControl = 2;
	
	/// <summary>
	/// Cars already present are registered before subscribing, so later arrivals come only through
	/// the events.
	/// </summary>
	public AIController(GameObject owner, List<CarBehavior> cars, string levelType)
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
	}
	
	/// <summary>
	/// Checks run in a fixed priority, and the first match returns: forced direction, then the AI
	/// side areas, then airborne stabilising, then the ground tactics.
	/// </summary>
	public float GetControl()
	{
		Vector3 myPosition = Vector3.zero;
		myPosition = this.myHead.position;
		Vector3 opponentPosition = Vector3.zero;
		float closestDistanceSq = float.MaxValue;
		CarBehavior closestOpponent = null;
		for (int i = 0; i < this.opponentCarBehaviours.Count; i++)
		{
			Vector3 helmetPosition = Vector3.zero;
			// An opponent without a helmet is measured from the origin.
			if (this.opponentCarBehaviours[i].Helmet != null)
			{
				helmetPosition = this.opponentCarBehaviours[i].Helmet.position;
			}
			float distanceSq = Vector3.SqrMagnitude(helmetPosition - myPosition);
			if (distanceSq < closestDistanceSq)
			{
				closestDistanceSq = distanceSq;
				opponentPosition = helmetPosition;
				closestOpponent = this.opponentCarBehaviours[i];
			}
		}
		// This overwrites the field itself, so on Circuit levels the larger threshold stays for
		// the life of the controller.
		if (this.levelType.Equals("Circuit"))
		{
			this.opponentCloseDistanceSq = 22500f;
		}
		// 1600 is 40 squared.
		if (closestDistanceSq < 1600f)
		{
			this._timer1 += Time.deltaTime;
		}
		if (this.myCarBehaviour.forcedDirection != 0)
		{
			return (float)this.myCarBehaviour.forcedDirection;
		}
		if (this.myCarBehaviour.isInAILeftArea())
		{
			return 1f;
		}
		if (this.myCarBehaviour.isInAIRightArea())
		{
			return -1f;
		}
		// When fully airborne, a body rotation beyond 20 degrees either way is countered first.
		// Otherwise the choice depends on which side the opponent is on, and with no opponent the
		// comparison is against the origin.
		if (this.myCarBehaviour.GroundAirRatio >= 1.0)
		{
			if (this.myBody.rotation < -this.onAirStabilizeAngle)
			{
				return -1f;
			}
			if (this.myBody.rotation > this.onAirStabilizeAngle)
			{
				return 1f;
			}
			if (myPosition.x > opponentPosition.x)
			{
				return 1f;
			}
			if (myPosition.x <= opponentPosition.x)
			{
				return -1f;
			}
		}
		else
		{
			// The ground logic needs an opponent, so with none the car returns 0.
			if (closestOpponent == null)
			{
				return 0f;
			}
			// When the opponent is close and more than 10 units higher, outside Tower and Outside
			// levels, the direction comes from relative x. It applies only while grounded and not
			// tilted past flippingAngle toward that side.
			if (closestDistanceSq < this.opponentCloseDistanceSq && opponentPosition.y > myPosition.y + 10f && !this.levelType.Equals("Tower") && !this.levelType.Equals("Outside"))
			{
				if (myPosition.x > opponentPosition.x && this.myBody.rotation <= this.flippingAngle && this.myCarBehaviour.IsOnGround())
				{
					return -1f;
				}
				if (myPosition.x <= opponentPosition.x && this.myBody.rotation >= -this.flippingAngle && this.myCarBehaviour.IsOnGround())
				{
					return 1f;
				}
			}
			else
			{
				// A larger opponent above and within 100 units gets the same response. Only the
				// first of these two checks excludes Tower and Outside levels.
				if (closestOpponent.size > this.myCarBehaviour.size && this.myBody.rotation <= this.flippingAngle && this.myCarBehaviour.IsOnGround() && opponentPosition.y > myPosition.y && closestDistanceSq < 10000f && myPosition.x > opponentPosition.x && !this.levelType.Equals("Tower") && !this.levelType.Equals("Outside"))
				{
					return -1f;
				}
				if (closestOpponent.size > this.myCarBehaviour.size && this.myBody.rotation >= -this.flippingAngle && this.myCarBehaviour.IsOnGround() && opponentPosition.y > myPosition.y && closestDistanceSq < 10000f && myPosition.x < opponentPosition.x)
				{
					return 1f;
				}
				// After 5 accumulated close seconds the car keeps the close-range response. If it
				// cannot apply that response for 2 more seconds, both timers restart.
				if (this._timer1 >= 5f)
				{
					if (myPosition.x > opponentPosition.x && this.myBody.rotation <= this.flippingAngle && this.myCarBehaviour.IsOnGround())
					{
						return -1f;
					}
					if (myPosition.x <= opponentPosition.x && this.myBody.rotation >= -this.flippingAngle && this.myCarBehaviour.IsOnGround())
					{
						return 1f;
					}
					this._timer2 += Time.deltaTime;
					if (this._timer2 >= 2f)
					{
						this._timer1 = 0f;
						this._timer2 = 0f;
					}
				}
				else
				{
					// Once 0.5 s of tilt has built up, this keeps returning the counter value
					// until the body is within levelAngle of level on that side. Example: at 55
					// degrees each call adds deltaTime and returns 1; after 0.5 s it keeps
					// returning 1 until rotation drops below 2, and then the timer resets.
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
						// The default ground behaviour uses the opposite signs from the
						// close-range branch.
						if (myPosition.x > opponentPosition.x && this.myBody.rotation >= -this.flippingAngle && this.myCarBehaviour.IsOnGround())
						{
							return 1f;
						}
						if (myPosition.x <= opponentPosition.x && this.myBody.rotation <= this.flippingAngle && this.myCarBehaviour.IsOnGround())
						{
							return -1f;
						}
						// Reached when the car is tilted beyond 50 degrees and none of the cases
						// above applied. It starts counting toward the take-down and returns the
						// counter value.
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
			}
		}
		return 0f;
	}
	
	/// <summary>
	/// Must be called when the controller is discarded, because the static events otherwise keep
	/// this instance referenced and keep updating its list.
	/// </summary>
	public void Destroy()
	{
		BaseScene.CarAdded -= new BaseScene.CarAddedEventHandler(this.CarAdded);
		BaseScene.CarRemoved -= new BaseScene.CarRemovedEventHandler(this.CarRemoved);
	}
	
	/// <summary>
	/// Skips the own car and any car of the same player, so teammates are never targets.
	/// </summary>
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
}
