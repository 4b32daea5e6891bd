/*
 * Sudden-death liquid that rises to a maximum height and sinks back. Awake reads the arena's
 * liquid type, loads frame sprites by name prefix (not for lava or oil), computes the lowest and
 * highest positions and instantiates the liquid prefab at the lowest one. FixedUpdate moves it
 * according to `state`, which the ISuddenDeath methods Invoke, Retract, Stop and Reset set:
 * ascending ends Stationary at the top, descending and fast retracting end Inactive at the bottom.
 * SwitchFrames cycles three surface frames for sprite liquids, and isStatic keeps the liquid from
 * moving at all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utils;

public partial class SuddenDeathWater : MonoBehaviour, ISuddenDeath
{
	[SerializeField] protected Sprite _frontBottomSprite;
	[SerializeField] protected Sprite _frontSprite1, _frontSprite2, _frontSprite3;
	[SerializeField] protected Sprite _backSprite1, _backSprite2, _backSprite3;
	
	public enum WaterType {Water, Acid, PumpkinJuice, Lava, Oil, BrightWater};
	public WaterType waterType;
	public bool isStatic;
	
	protected SuddenDeathState state;
	
	protected Transform _water;
	protected Transform _waterBack1;
	protected List<SpriteRenderer> _waterFront = new List<SpriteRenderer>();
	protected List<SpriteRenderer> _waterBack = new List<SpriteRenderer>();
		
	/// <summary>
	/// Current surface frame, always kept between 1 and 3 by SwitchFrames.
	/// </summary>
	protected int _currentFrame = 1;
	
	/// <summary>
	/// Speeds in units per second, applied per physics step through Time.fixedDeltaTime; at a 0.02
	/// second step, ascending moves 0.14 and descending -0.04 each step.
	/// </summary>
	protected float _descentSpeed = -2f;
	protected float _ascentSpeed = 7f;
	private float _fastRetractSpeed = -25f;

	protected Vector3 _downStep;
	protected Vector3 _upStep;
	protected Vector3 _fastRetractStep;
	protected Vector3 _lowestPosition;
	protected Vector3 _highestPosition;

	protected virtual void Awake()
	{
		string spritePrefix = "water";
		var arena = FindObjectOfType<Arena>();
		// The arena's setting replaces whatever waterType was set in the inspector.
		waterType = arena.suddenDeathWaterType;

		switch (waterType)
		{
		case WaterType.Water:
			spritePrefix = "water";
			break;
		case WaterType.Acid:
			spritePrefix = "acid";
			break;
		case WaterType.PumpkinJuice:
			spritePrefix = "pumpkinjuice";
			break;
		case WaterType.Lava:
			spritePrefix = "lava";
			break;
		case WaterType.Oil:
			spritePrefix = "oil";
			break;
		case WaterType.BrightWater:
			spritePrefix = "brightwater";
			break;
		}

		// Lava and oil come from their own prefabs and get no sprite swapping; other types load
		// names such as "acid1_front_top" and "acid_back2".
		if (waterType != WaterType.Lava && waterType != WaterType.Oil)
		{
			_frontBottomSprite = AssetManager.Instance.GetSprite (spritePrefix + "_front_bottom");
			_frontSprite1 = AssetManager.Instance.GetSprite (spritePrefix + "1_front_top");
			_frontSprite2 = AssetManager.Instance.GetSprite (spritePrefix + "2_front_top");
			_frontSprite3 = AssetManager.Instance.GetSprite (spritePrefix + "3_front_top");
			
			_backSprite2 = AssetManager.Instance.GetSprite (spritePrefix + "_back2");
			_backSprite1 = AssetManager.Instance.GetSprite (spritePrefix + "_back1");
			_backSprite3 = AssetManager.Instance.GetSprite (spritePrefix + "_back3");
		}

		_downStep = new Vector3(0f, _descentSpeed, 0f);
		_upStep = new Vector3(0f, _ascentSpeed, 0f);
		_fastRetractStep = new Vector3 (0f, _fastRetractSpeed, 0f);
		
		state = SuddenDeathState.Inactive;

		float spriteHeight;
		if (waterType == WaterType.Lava || waterType == WaterType.Oil) 
		{
			// Lava and oil use this fixed value in place of a measured sprite height.
			spriteHeight = -80;
		} 
		else 
		{
			spriteHeight = _frontBottomSprite.bounds.size.y;
		}
		
		// Both heights are measured from the level's bottom edge, less half the sprite height:
		// with a level height of 640, a sprite height of 40 and a maxWaterHeight of 200, the top
		// is -320 - 20 + 200 = -140.
		_highestPosition = new Vector3(0f,  -Utils.GlobalConstants.LevelHeightInPixels/2 - spriteHeight/2 + arena.maxWaterHeight, 0f);
		_lowestPosition = new Vector3(0f,  -Utils.GlobalConstants.LevelHeightInPixels/2 - spriteHeight/2 + arena.minWaterHeight, 0f);

		if (waterType == WaterType.Lava) 
		{
			var lavaPrefab = Resources.Load ("Sudden Death Prefabs/Lava");
			// The liquid always starts at its lowest position, matching the Inactive state.
			GameObject waterTransform = (GameObject)Instantiate (lavaPrefab, _lowestPosition, Quaternion.identity);
			_water = waterTransform.transform;
			_water.transform.parent = this.gameObject.transform;
		}
		else if (waterType == WaterType.Oil) 
		{
			var oilPrefab = Resources.Load ("Sudden Death Prefabs/Oil");
			GameObject waterTransform = (GameObject)Instantiate (oilPrefab, _lowestPosition, Quaternion.identity);
			_water = waterTransform.transform;
			_water.transform.parent = this.gameObject.transform;
		}
		else
		{
			var waterPrefab = Resources.Load("Sudden Death Prefabs/Water");
			GameObject waterTransform = (GameObject)Instantiate(waterPrefab, _lowestPosition, Quaternion.identity);
			_water = waterTransform.transform;
			_water.transform.parent = this.gameObject.transform;
			// Children whose names start with "front" or "back" are collected for SwitchFrames,
			// and the "bottom" child receives the bottom sprite.
			foreach(Transform c in _water)
			{
				if(c.name.StartsWith("front"))
				{
					_waterFront.Add(c.GetComponent<SpriteRenderer>());
				}
				if(c.name.StartsWith("back"))
				{
					_waterBack.Add(c.GetComponent<SpriteRenderer>());
				}
			}
			SpriteRenderer waterBottomSpriteRenderer = _water.Find("bottom").gameObject.GetComponent<SpriteRenderer>();
			waterBottomSpriteRenderer.sprite = _frontBottomSprite;
		}
	}
	
	protected virtual void OnEnable()
	{
		// Started by name so the StopCoroutine call by the same name in OnDisable can stop it.
		StartCoroutine("SwitchFrames");
	}
	
	protected virtual void OnDisable()
	{
		StopCoroutine("SwitchFrames");
	}
	
	protected virtual void FixedUpdate()
	{
		// A static liquid never moves, although the interface methods still change its state.
		if(!isStatic)
		{
			switch (state)
			{
			case (SuddenDeathState.Inactive):
				break;
			case (SuddenDeathState.Descending):
				
				_water.position += _downStep * Time.fixedDeltaTime;
				// Snapping to the exact end position keeps the liquid from overshooting; the same
				// snap at the top lets Invoke's Equals check match.
				if(_water.position.y <= _lowestPosition.y)
				{
					_water.position = _lowestPosition;
					state = SuddenDeathState.Inactive;
				}
				break;
			case (SuddenDeathState.Ascending):
				
				_water.position += _upStep * Time.fixedDeltaTime;
				if(_water.position.y >= _highestPosition.y)
				{
					_water.position = _highestPosition;			
					state = SuddenDeathState.Stationary;
				}
				break;
			case (SuddenDeathState.FastRetracting):

				_water.position += _fastRetractStep * Time.fixedDeltaTime;
				if(_water.position.y <= _lowestPosition.y)
				{
					_water.position = _lowestPosition;
					state = SuddenDeathState.Inactive;
				}
				break;
			case (SuddenDeathState.Stationary):
				break;
			}
		}
	}

	private IEnumerator SwitchFrames()
	{
		// Lava and oil have no frame sprites, so the animation ends immediately.
		if (waterType == WaterType.Lava || waterType == WaterType.Oil)
		{
			yield break;
		}
		while (true)
		{
			foreach (SpriteRenderer child in _waterFront)
			{
				switch (_currentFrame) 
				{
				case 1:
					child.sprite = _frontSprite1;
					break;
				case 2:
					child.sprite = _frontSprite2;
					break;
				case 3:
					child.sprite = _frontSprite3;
					break;
				default:
					break;
				}
			}
			foreach (SpriteRenderer child in _waterBack)
			{
				switch (_currentFrame) 
				{
				case 1:
					child.sprite = _backSprite1;
						break;
				case 2:
					child.sprite = _backSprite2;
						break;
				case 3:
					child.sprite = _backSprite3;
						break;
				default:
					break;
				}
			}
			_currentFrame++;
			// Frames run 1, 2, 3, 1, one step every 0.13 seconds.
			if (_currentFrame > 3) _currentFrame = 1;
			
			yield return new WaitForSeconds (0.13f);
		}
	}
	
	#region ISuddenDeath implementation
	
	public void Retract(bool fastRetract)
	{
		Debug.Log ("Water Retract");
		// Retracting is ignored while Inactive, since the liquid is already resting at the bottom.
		if (state != SuddenDeathState.Inactive)
		{
			if (fastRetract) 
			{
				state = SuddenDeathState.FastRetracting;
			} 
			else 
			{
				state = SuddenDeathState.Descending;
			}
		}
	}
	
	public void Invoke()
	{
		Debug.Log ("Water Invoke");
		// At the top it just holds; below the top it rises; above the top the state is left
		// unchanged.
		if(_water.position.Equals(_highestPosition))
		{
			state = SuddenDeathState.Stationary;
		}
		else if(_water.position.y < _highestPosition.y)
		{
			state = SuddenDeathState.Ascending;
		}
	}
	
	public void Stop()
	{
		// Freezes the liquid wherever it currently is.
		state = SuddenDeathState.Stationary;
	}

	public void Reset()
	{
		_water.position = _lowestPosition;
		state = SuddenDeathState.Inactive;
	}

	public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
	{
		List<Vector3> result = new List<Vector3>();
		// Bit mask built from the layer indices of obstacles, vehicles, orbs, power-ups and sheep
		// ground.
		int mask = (1<<LayerMask.NameToLayer("Obstacle"))|(1<<LayerMask.NameToLayer("Vehicle"))|(1<<LayerMask.NameToLayer("Orb"))|(1<<LayerMask.NameToLayer("PowerUp"))|(1<<LayerMask.NameToLayer("SheepGround"));
		foreach (Vector3 testPos in positions)
		{
			// A radius of 0 tests only the point itself; points touching any masked layer are
			// dropped and the rest keep their input order.
			if(Physics2D.OverlapCircleAll(testPos, 0, mask).Length == 0) // no collisions
			{
				result.Add(testPos);
			}
		}
		return result;
	}
	public Utils.SuddenDeathType GetSuddenDeathType()
	{
		// A static liquid reports the StaticWater type, a moving one reports Water.
		if (isStatic) {
			return Utils.SuddenDeathType.StaticWater;
		} else {
			return Utils.SuddenDeathType.Water;
		}
	}
	#endregion
}
