/*
 * Spawns at most one level prop at this object's position when the level starts, provided the
 * RandomObjectsEnabled preference is 1 and debug builds have not disabled random items. The item
 * type is drawn from the weighted items array, a generic prop choice is narrowed by the parent
 * arena's theme, and the matching prefab is loaded from Resources and parented here. In
 * multiplayer only the server spawns, and only after all client players are ready; each instance
 * then gets network components and is spawned on the clients.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

public class CustomSpawner : MonoBehaviour
{
	/// <summary>
	/// RunSpawner maps each entry to a Resources path; RandomBasicProp has no prefab and is
	/// replaced by a theme-based pick.
	/// </summary>
	public enum SpawnableItems
	{
		RandomBasicProp,
		Mine,
		Ramp,
		Penguin,
		RocketRamp,
		BeamPlatformPush,
		BeamPlatformPull,
		FireworkCannon,
		SmallTyre,
		BigTyre,
		WoodenBoxLarge,
		WoodenBoxSmall,
		Cone,
		DinoSkull,
		DinoBone,
		SnowBallBig,
		SnowBallSmall
	}

	[System.Serializable]
	public class SpawnableInfo
	{
		public SpawnableItems type;
		public float angle;
		/// <summary>
		/// Relative weight: a zero-weight entry is never picked, unless the weights sum to zero or
		/// less, in which case the choice becomes uniform.
		/// </summary>
		public float weight = 10;
	}

	/// <summary>
	/// Probability from 0 to 1 that RunSpawner spawns anything; a value of 1 always passes, because
	/// the float roll never exceeds 1.
	/// </summary>
	public float chanceToSpawnSomething = 1f;

	public SpawnableInfo[] items;

	/// <summary>
	/// Rotation chosen together with the item type and read later by SpawnObject.
	/// </summary>
	private float _currentAngle;
	// Use this for initialization
	void Start()
	{
        // A missing key reads as 0, so random objects stay off until the preference is set to 1.
        int randomObjectsEnabled = PlayerPrefs.GetInt("RandomObjectsEnabled");

        if (randomObjectsEnabled == 1)
        {
            if (!(Debug.isDebugBuild && GameManager.Instance.randomItemsDisabledInDebug))
            {
                if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Multiplayer)
                {
                    StartCoroutine(HandleMultiplyerSpawning());
                }
                else
                {
                    RunSpawner();
                }
            }
        }
    }

    IEnumerator HandleMultiplyerSpawning()
    {
        // Clients do nothing here; spawned objects reach them through NetworkServer.Spawn.
        if (NetworkServer.active)
        {
            // Waits until every client player reports ready, then resets the flags one frame later,
            // after every spawner has passed the wait, so the next level waits again.
            while (MyNetworkManager.ClientPlayers.Where(x => x.readyForLevelItems == false).Any())
            {
                yield return null;
            }
            yield return null;

            MyNetworkManager.ClientPlayers.ForEach(x => { x.readyForLevelItems = false; });

            RunSpawner();
        }
    }

    void RunSpawner()
	{
		// This roll comes first, so when it fails nothing spawns, whatever the weights.
		if (Random.Range(0f, 1f) > chanceToSpawnSomething)
		{
			return;
		}

		if (items.Length == 0)
		{
			return;
		}

		// Stays Mine only if no running sum exceeds the roll, as when the roll lands exactly on
		// the total.
		SpawnableItems spawnable = SpawnableItems.Mine;
		float chanceSum = 0;
		foreach (var item in items)
		{
			chanceSum += item.weight;
		}
		// With weights summing to zero or less, the pick is uniform by index.
		if (chanceSum <= 0)
		{
			int rndIndex = Random.Range(0, items.Length);
			spawnable = items[rndIndex].type;
			_currentAngle = items[rndIndex].angle;
		}
		else
		{
			// Weighted pick: weights of 10, 30 and 60 sum to 100, and a roll of 35 runs through
			// the sums 10 and 40, stopping at 40 > 35 on the second entry.
			float rnd = Random.Range(0f, chanceSum);
			chanceSum = 0;

			foreach (var item in items)
			{
				chanceSum += item.weight;

				if(chanceSum > rnd)
				{
					spawnable = item.type;
					_currentAngle = item.angle;
					break;
				}
			}
		}

		// The angle still comes from the RandomBasicProp entry.
		if (spawnable == SpawnableItems.RandomBasicProp)
		{
			spawnable = SwitchToBasicProp();
		}

        switch (spawnable)
        {
            case SpawnableItems.Penguin:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/Penguin"));
                break;
            case SpawnableItems.Mine:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/Mine"));
                break;
            case SpawnableItems.Ramp:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/Ramp"));
                break;
            case SpawnableItems.SmallTyre:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/LooseTyreSmall"));
                break;
            case SpawnableItems.BigTyre:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/LooseTyreBig"));
                break;
            case SpawnableItems.BeamPlatformPush:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/BeamPlatform"));
                break;
            case SpawnableItems.BeamPlatformPull:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/BeamPlatformPull"));
                break;
            case SpawnableItems.WoodenBoxLarge:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/WoodenBoxLarge"));
                break;
            case SpawnableItems.WoodenBoxSmall:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/WoodenBoxSmall"));
                break;
            case SpawnableItems.Cone:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/Cone"));

                break;
            case SpawnableItems.SnowBallBig:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/SnowBallBig"));

                break;
            case SpawnableItems.SnowBallSmall:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/SnowBallSmall"));

                break;
            case SpawnableItems.DinoBone:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/DinoBone"));

                break;
            case SpawnableItems.DinoSkull:
                SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/DinoSkull"));

                break;
            // Rocket ramps and firework cannons are skipped in multiplayer, so that roll spawns
            // nothing.
            case SpawnableItems.RocketRamp:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer)
                {
                    SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/RampRocket"));
                }
                break;
            case SpawnableItems.FireworkCannon:
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer)
                {
                    SpawnObject(UnityEngine.Resources.Load<GameObject>("Level Items/FireworkCannon"));
                }
                break;
        }
    }

	SpawnableItems SwitchToBasicProp()
	{
		int rnd = 0;
		// Needs an Arena component on this object or on one of its parents.
		Arena currentLevel = GetComponentInParent<Arena>();
		switch (currentLevel.theme)
		{
			case LevelTheme.Winter:
				rnd = Random.Range(0, 2);
				if (rnd == 0)
				{
					return SpawnableItems.SnowBallBig;
				}
				else if (rnd == 1)
				{
					return SpawnableItems.SnowBallSmall;
				}
				break;
			case LevelTheme.Dinosaurs:
				rnd = Random.Range(0, 2);
				if (rnd == 0)
				{
					return SpawnableItems.DinoBone;
				}
				else if (rnd == 1)
				{
					return SpawnableItems.DinoSkull;
				}
				break;
			default:
				// Integer Random.Range excludes its upper bound, so each of the five props has a
				// one-in-five chance.
				rnd = Random.Range(0, 5);
				if (rnd == 0)
				{
					return SpawnableItems.SmallTyre;
				}
				else if (rnd == 1)
				{
					return SpawnableItems.BigTyre;
				}
				else if (rnd == 2)
				{
					return SpawnableItems.WoodenBoxLarge;
				}
				else if (rnd == 3)
				{
					return SpawnableItems.WoodenBoxSmall;
				}
				else if (rnd == 4)
				{
					return SpawnableItems.Cone;
				}
				break;
		}
		return SpawnableItems.SmallTyre;
	}

	void SpawnObject(GameObject prefab)
	{
		var rot = Quaternion.identity;
		// A zero angle keeps the identity rotation; any other value rotates the instance about z
		// by that many degrees.
		if(_currentAngle != 0)
		{
			rot = Quaternion.Euler(new Vector3(0,0,_currentAngle));
		}

		var instance = Instantiate(prefab, transform.position, rot);
		// The instance becomes a child of this spawner, so it is destroyed along with it.
		instance.transform.parent = transform;

		if (SingletonBase<MatchSettings>.Instance.gameMode == GameMode.Multiplayer)
		{
			// Network components are added to the live instance, and it is registered under an id
			// parsed from the prefab's name before NetworkServer.Spawn sends it to the clients.
			instance.AddComponent<SyncTransform>();
			instance.AddComponent<NetworkIdentity>();

			ClientScene.RegisterPrefab(instance, NetworkHash128.Parse("LevelObject/" + prefab.name));
			NetworkServer.Spawn(instance);
		}
	}
}
