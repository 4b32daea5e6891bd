/*
 * Places at most one level item at this object's position when the scene starts. Start goes ahead
 * when the stored random-items setting is 1 or an active mission has a custom layout.
 * Single-player spawns at once, while multiplayer runs a coroutine that only the server continues,
 * and only after every client player reports ready. InitValues must fill the premadeSpawners
 * presets before RunSpawner reads them. RunSpawner rolls the spawn chance, picks an entry by
 * weight, swaps RandomBasicProp for a theme-based prop and loads the matching prefab. The chosen
 * entry's angle reaches SpawnObject through _currentAngle, and SpawnObject parents the copy to
 * this spawner and network-spawns it in multiplayer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

public class ItemSpawner : MonoBehaviour
{
    /// <summary>
    /// Items a spawner can pick. Every value except RandomBasicProp has its own case in
    /// RunSpawner's switch, and RandomBasicProp is replaced before that switch, so a new value
    /// needs a matching case or choosing it spawns nothing.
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
        SnowBallSmall,
        SteelDrum,
        BoosterLeft,
        BoosterRight,
        BoosterTwoSided,
        LooseTyreSideways,
        TyrePile,
        BeachBall,
        NavalMine,
        Foliage,
        FrontFoliage,
        FloatingNavalMine,
        Crab,
        Cow,
    }
    /// <summary>
    /// Names of the presets built in InitValues, which adds exactly one entry per value. A value
    /// without an entry makes the dictionary lookup in RunSpawner throw KeyNotFoundException when
    /// useCustomSpawnerType is false.
    /// </summary>
    public enum SpawnerType
    {
        Default,
        Epic,
        Rare,
        Mines,
        MinesAndSmallTyres,
        Penguin,
        RarePenguin,
        Ramp,
        RareMines,
        RampBeamPush,
        AllRamps,
    }

    /// <summary>
    /// One candidate in a weighted list. Its weight is relative to the sum of its list rather than
    /// a probability, and its angle is a rotation in degrees about the z axis applied to the
    /// spawned copy.
    /// </summary>
    [System.Serializable]
    public class SpawnableInfo
    {
        public SpawnableInfo(SpawnableItems type, float weight, float angle = 0f)
        {
            this.type = type;
            this.weight = weight;
            this.angle = angle;
        }
        public SpawnableItems type;
        public float angle;
        /// <summary>
        /// The constructor always overwrites this 10f default.
        /// </summary>
        public float weight = 10f;
    }

    /// <summary>
    /// A preset pairing a weighted list with the chance, from 0 to 1, that RunSpawner spawns
    /// anything at all.
    /// </summary>
    [System.Serializable]
    public class SpawnerTypeData
    {
        public SpawnableInfo[] info;
        public float changeToSpawnSomething = 1f;
    }

    /// <summary>
    /// Preset key, read only when useCustomSpawnerType is false.
    /// </summary>
    public SpawnerType spawnerType;

    /// <summary>
    /// Empty until InitValues runs. Each key may be added only once, because Dictionary.Add throws
    /// on a duplicate.
    /// </summary>
    private Dictionary<SpawnerType, SpawnerTypeData> premadeSpawners = new Dictionary<SpawnerType, SpawnerTypeData>();

    /// <summary>
    /// When true, the items and chanceToSpawnSomething set on this component are used as they stand
    /// instead of a preset.
    /// </summary>
    public bool useCustomSpawnerType;
    public SpawnableInfo[] items;

    /// <summary>
    /// Angle of the last picked entry, written by RunSpawner and read by SpawnObject during the
    /// same call.
    /// </summary>
    private float _currentAngle;

    /// <summary>
    /// Overwritten by the preset's value when no custom type is used.
    /// </summary>
    public float chanceToSpawnSomething = 1f;

    void Start()
    {
        // GetInt returns 0 for a missing key, so random items stay off until the setting is stored
        // as 1.
        int enableRandomItems = PlayerPrefs.GetInt("RandomObjectsEnabled");

        // If user selected a mission, always spawn items
        var containsCustomSpawnerLayout = (SingletonBase<MissionManager>.Instance.Mission != null &&
                                  SingletonBase<MissionManager>.Instance.Mission.CustomItemSpawnerLayout != null);
        // A mission layout lets spawning go ahead even with the setting off; this method does not
        // read the layout's contents.
        if (enableRandomItems == 1 || containsCustomSpawnerLayout)
        {
            if (Debug.isDebugBuild && SingletonBase<GameManager>.Instance.randomItemsDisabledInDebug)
            {
                // Skip spawning of items in debug
                return;
            }

            // In multiplayer only the server spawns, and clients receive the copies through
            // NetworkServer.Spawn in SpawnObject.
            if (SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Multiplayer)
            {
                StartCoroutine(HandleMultiplyerSpawning());
            }
            else
            {
                // Presets must exist before RunSpawner looks one up.
                InitValues();
                RunSpawner();
            }
        }
    }

    /// <summary>
    /// Clients leave at once. The server builds presets, then polls once per frame until no client
    /// player has readyForLevelItems false, so a single unready client holds this spawner back.
    /// </summary>
    IEnumerator HandleMultiplyerSpawning()
    {
        if(!UnityEngine.Networking.NetworkServer.active)
            yield break;
        
        // Built before waiting so the presets are ready whenever the loop exits.
        InitValues();

        //Wait until all clients are ready to spawn level items
        while (MyNetworkManager.ClientPlayers.Where(x => !x.readyForLevelItems).Any())
            yield return null;
        // Flags are cleared one frame later, after every spawner has passed the wait, so a later
        // level waits for readiness again.
        yield return null;
        MyNetworkManager.ClientPlayers.ForEach(x => x.readyForLevelItems = false);
        RunSpawner();
    }

    /// <summary>
    /// Picks and spawns at most one item, in this order: choose the list and chance, roll the
    /// chance, pick by weight, resolve RandomBasicProp, then load and spawn the prefab.
    /// </summary>
    void RunSpawner()
    {        
        if (!useCustomSpawnerType)
        {
            // Throws if InitValues has not added this key.
            items = premadeSpawners[spawnerType].info;
            chanceToSpawnSomething = premadeSpawners[spawnerType].changeToSpawnSomething;
        }

        
        // Random.Range with floats includes both ends, so a chance of 1 always passes. With the
        // Default preset's 0.5, a roll of 0.7 skips spawning.
        if (Random.Range( 0f, 1f ) > chanceToSpawnSomething )
            return;

        // An empty list spawns nothing even after the chance roll passes.
        if (items.Length == 0)
            return;

        SpawnableItems item = SpawnableItems.Mine;

        //calculate weight sum for roulette method
        float weightSum = 0f;
        foreach (SpawnableInfo info in items)
            weightSum += info.weight;

        // With no positive total, each entry is picked with equal chance regardless of weight.
        if (weightSum <= 0)
        {
            int id = Random.Range(0, items.Length);
            item = items[id].type;
            _currentAngle = items[id].angle;
        }
        else //roulette method
        {
            // Roulette: walk the running total until it passes the roll. With Default's weights
            // 0.6, 0.4, 0.15 and 0.15 (sum 1.3), a roll of 0.9 passes at 1.0 and picks
            // RandomBasicProp. Mine wins any roll below 0.6, about 46% of picks.
            float random = Random.Range(0f, weightSum);
            // Reset so the same variable can hold the running total.
            weightSum = 0f;
            foreach (SpawnableInfo info in items)
            {
                weightSum += info.weight;
                if (weightSum > random)
                {
                    item = info.type;
                    _currentAngle = info.angle;
                    break;
                }
            }
        }

        // The switch has no RandomBasicProp case, so it must be resolved to a concrete prop first.
        if(item == SpawnableItems.RandomBasicProp)
	        item = SwitchToBasicProp();

		// Each case loads its prefab from Resources by a path under Level Items. The paths must
		// match asset names exactly, and several differ from the enum names, such as ProbCow,
		// RampRocket and LooseTyreSmall.
		switch (item)
        {
            case SpawnableItems.Penguin:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/Penguin"));
                    break;
                }
            case SpawnableItems.Mine:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/Mine"));
                    break;
                }
            case SpawnableItems.Ramp:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/Ramp"));
                    break;
                }
            case SpawnableItems.SmallTyre:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/LooseTyreSmall"));
                    break;
                }
            case SpawnableItems.BigTyre:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/LooseTyreBig"));
                    break;
                }
            case SpawnableItems.BeamPlatformPush:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/BeamPlatform"));
                    break;
                }
            case SpawnableItems.BeamPlatformPull:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/BeamPlatformPull"));
                    break;
                }
            case SpawnableItems.WoodenBoxLarge:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/WoodenBoxLarge"));
                    break;
                }
            case SpawnableItems.WoodenBoxSmall:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/WoodenBoxSmall"));
                    break;
                }
            case SpawnableItems.Cone:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/Cone"));
                    break;
                }
            case SpawnableItems.SnowBallBig:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/SnowBallLarge"));
                    break;
                }
            case SpawnableItems.SnowBallSmall:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/SnowBallSmall"));
                    break;
                }
            case SpawnableItems.DinoBone:
                {
                    // When PlayerRegion equals CountryCodes.CN, dinosaur props are replaced by
                    // tyres: DinoBone by the small tyre here, and DinoSkull by the big one below.
                    if (SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN)
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/DinoBone"));
                    }
                    else
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/LooseTyreSmall"));
                    }
                    break;
                }
            case SpawnableItems.DinoSkull:
                {
                    if (SingletonBase<GameManager>.Instance.PlayerRegion != CountryCodes.CN)
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/DinoSkull"));
                    }
                    else
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/LooseTyreBig"));
                    }
                    break;
                }
            case SpawnableItems.SteelDrum:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/SteelDrum"));
                    break;
                }
            case SpawnableItems.BoosterLeft:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/BoosterLeft"));
                    break;
                }
            case SpawnableItems.BoosterRight:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/BoosterRight"));
                    break;
                }
            case SpawnableItems.BoosterTwoSided:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/BoosterTwoSided"));
                    break;
                }
            case SpawnableItems.LooseTyreSideways:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/LooseTyreSideways"));
                    break;
                }
            case SpawnableItems.BeachBall:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/BeachBall"));
                    break;
                }
            case SpawnableItems.NavalMine:
                {
                    SpawnObject(Resources.Load<GameObject>("Level Items/NavalMine"));
                    break;
                }
            case SpawnableItems.TyrePile:
                {
                    // TyrePile, RocketRamp, FireworkCannon, Crab, Foliage, FrontFoliage and
                    // FloatingNavalMine spawn only outside multiplayer. Picking one of them in
                    // multiplayer leaves the spawner empty, since no other item is chosen in its
                    // place.
                    if (SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Multiplayer) 
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/TyrePile"));
                    }
                    break;
                }
            case SpawnableItems.RocketRamp:
                {
                    if (SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Multiplayer) 
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/RampRocket"));
                    }
                    break;
                }
            case SpawnableItems.FireworkCannon:
                {
                    if (SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Multiplayer) 
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/FireworkCannon"));
                    }
                    break;
                }
            case SpawnableItems.Crab:
                {
                    if (SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Multiplayer) 
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/Crab"));
                    }
                    break;
                }
            case SpawnableItems.Foliage:
                {
                    if (SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Multiplayer) 
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/Foliage"));
                    }
                    break;
                }
            case SpawnableItems.FrontFoliage:
                {
                    if (SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Multiplayer) 
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/FrontFoliage"));
                    }
                    break;
                }
            case SpawnableItems.FloatingNavalMine:
                {
                    if (SingletonBase<MatchSettings>.Instance.gameMode != Utils.GameMode.Multiplayer) 
                    {
                        SpawnObject(Resources.Load<GameObject>("Level Items/FloatingNavalMine"));
                    }
                    break;
                }
			case SpawnableItems.Cow:
				{
					SpawnObject(Resources.Load<GameObject>("Level Items/ProbCow"));
					break;
				}
		}
    }
     
    /// <summary>
    /// Chooses a concrete prop from the theme of the nearest Arena on this object or its parents;
    /// an Arena must exist there or reading its theme throws. Integer Random.Range excludes its
    /// maximum, so Range(0, 5) gives 0 to 4, each with a one-in-five chance.
    /// </summary>
    private SpawnableItems SwitchToBasicProp()
	{
        int i = 0;

        Arena arena = GetComponentInParent<Arena>();
		switch (arena.theme)
		{
			case LevelTheme.Alien:
                // Alien: small tyre, big tyre, cow, small box or cone, 20% each.
                i = Random.Range(0, 5);
			    if (i == 0) return SpawnableItems.SmallTyre;
                if (i == 1) return SpawnableItems.BigTyre;
                if (i == 2) return SpawnableItems.Cow;
                if (i == 3) return SpawnableItems.WoodenBoxSmall;
                if (i == 4) return SpawnableItems.Cone;
                break;
            case LevelTheme.Winter:
				// Winter: big or small snowball, 50% each.
				i = Random.Range(0, 2);
				if (i == 0) return SpawnableItems.SnowBallBig;
				if (i == 1) return SpawnableItems.SnowBallSmall;
				break;
			case LevelTheme.Dinosaurs:
				// Dinosaurs: bone or skull, 50% each; RunSpawner may still swap these for tyres by
				// region.
				i = Random.Range(0, 2);
				if (i == 0) return SpawnableItems.DinoBone;
				if (i == 1) return SpawnableItems.DinoSkull;
				break;
			case LevelTheme.Robots:
                // Robots: SteelDrum takes two of the five results, giving it 40% and each of the
                // other three props 20%.
                i = Random.Range(0, 5);
                if (i == 0) return SpawnableItems.SmallTyre;
                if (i == 1) return SpawnableItems.BigTyre;
                if (i == 2) return SpawnableItems.SteelDrum;
                if (i == 3) return SpawnableItems.SteelDrum;
                if (i == 4) return SpawnableItems.Cone;
                break;
			default:
				//Default
                i = Random.Range(0, 5);
                // Any other theme: small tyre, big tyre, large box, small box or cone, 20% each.
                if (i == 0) return SpawnableItems.SmallTyre;
                if (i == 1) return SpawnableItems.BigTyre;
                if (i == 2) return SpawnableItems.WoodenBoxLarge;
                if (i == 3) return SpawnableItems.WoodenBoxSmall;
                if (i == 4) return SpawnableItems.Cone;
                break;
		}

        // Reached only if no branch above returned; with these ranges every branch returns first.
        return SpawnableItems.SmallTyre;
	}

    /// <summary>
    /// Instantiates the prefab at this spawner's position and makes it a child, so it follows the
    /// spawner's transform and is destroyed with it.
    /// </summary>
    void SpawnObject(GameObject prefab)
    {
        Quaternion rotation = Quaternion.identity;
        // An angle of 0 keeps the identity rotation; any other value rotates the item by that many
        // degrees about z.
        if (_currentAngle != 0f)
        {
            rotation = Quaternion.Euler(new Vector3(0f, 0f, _currentAngle));
        }
        GameObject item = (GameObject)Instantiate(prefab, transform.position, rotation);
        item.transform.parent = transform;

        // In multiplayer the copy gets transform syncing and a NetworkIdentity at runtime. It is
        // then registered under an asset id built from "LevelObject/" plus the prefab name, and
        // only after that spawned on the clients. The identity must be added before registering
        // and spawning.
        if (SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Multiplayer)
        {
            item.AddComponent<SyncTransform>();
            item.AddComponent<UnityEngine.Networking.NetworkIdentity>();
            UnityEngine.Networking.ClientScene.RegisterPrefab(item, UnityEngine.Networking.NetworkHash128.Parse("LevelObject/" + prefab.name));
            UnityEngine.Networking.NetworkServer.Spawn(item);
        }
    }

    /// <summary>
    /// Builds the eleven presets. Call it once per component before RunSpawner, since adding a key
    /// twice throws ArgumentException.
    /// </summary>
    void InitValues()
    {
        SpawnerTypeData defaultData = new SpawnerTypeData();
        // Default: half of these spawners place anything. Of those, Mine takes 0.6 of the 1.3
        // total weight, so about 23% of Default spawners end up with a mine.
        defaultData.changeToSpawnSomething = 0.5f;
        defaultData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 0.6f),
            new SpawnableInfo(SpawnableItems.RandomBasicProp, 0.4f),
            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.15f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.15f),
        };
        premadeSpawners.Add(SpawnerType.Default, defaultData);

        SpawnerTypeData minesData = new SpawnerTypeData();
        // Mines: the weights sum to 1.56, so Mine is about 64% of picks. With the 0.6 chance,
        // about 38% of these spawners hold a mine.
        minesData.changeToSpawnSomething = 0.6f;
        minesData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 1),
            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.28f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.28f),
        };
        premadeSpawners.Add(SpawnerType.Mines, minesData);

        SpawnerTypeData rareMinesData = new SpawnerTypeData();
        // Same makeup as Mines with slightly lower booster weights, but only a 0.2 chance to
        // spawn.
        rareMinesData.changeToSpawnSomething = 0.2f;
        rareMinesData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 1f),
            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.25f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.25f),
        };
        premadeSpawners.Add(SpawnerType.RareMines, rareMinesData);

        SpawnerTypeData minesAndSmallTyresData = new SpawnerTypeData();
        minesAndSmallTyresData.changeToSpawnSomething = 0.3f;
        minesAndSmallTyresData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 0.6f),
            new SpawnableInfo(SpawnableItems.SmallTyre, 0.4f),
            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.25f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.25f),
        };
        premadeSpawners.Add(SpawnerType.MinesAndSmallTyres, minesAndSmallTyresData);

        SpawnerTypeData rampData = new SpawnerTypeData();
        // Ramp: RocketRamp, at about 3% of picks (0.06 of 2.02), spawns nothing in multiplayer, so
        // those spawners stay empty there.
        rampData.changeToSpawnSomething = 0.5f;
        rampData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 0.5f),
            new SpawnableInfo(SpawnableItems.Ramp, 0.7f),
            new SpawnableInfo(SpawnableItems.BoosterTwoSided, 0.7f),
            new SpawnableInfo(SpawnableItems.BeamPlatformPush, 0.06f),
            new SpawnableInfo(SpawnableItems.RocketRamp, 0.06f),
        };
        premadeSpawners.Add(SpawnerType.Ramp, rampData);

        SpawnerTypeData rareData = new SpawnerTypeData();
        // Rare and Epic reuse Default's list with smaller booster weights; they differ from it
        // mainly in spawn chance, 0.2 and 0.08.
        rareData.changeToSpawnSomething = 0.2f;
        rareData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 0.6f),
            new SpawnableInfo(SpawnableItems.RandomBasicProp, 0.4f),
            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.12f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.12f),
        };
        premadeSpawners.Add(SpawnerType.Rare, rareData);

        SpawnerTypeData epicData = new SpawnerTypeData();
        epicData.changeToSpawnSomething = 0.08f;
        epicData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 0.6f),
            new SpawnableInfo(SpawnableItems.RandomBasicProp, 0.4f),
            new SpawnableInfo(SpawnableItems.BoosterLeft, 0.1f),
            new SpawnableInfo(SpawnableItems.BoosterRight, 0.1f),
        };
        premadeSpawners.Add(SpawnerType.Epic, epicData);

        SpawnerTypeData penguinData = new SpawnerTypeData();
        penguinData.changeToSpawnSomething = 0.5f;
        penguinData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 0.25f),
            new SpawnableInfo(SpawnableItems.Penguin, 0.75f),
        };
        premadeSpawners.Add(SpawnerType.Penguin, penguinData);


        SpawnerTypeData rarePenguinData = new SpawnerTypeData();
        // Same list as Penguin; only the chance differs, 0.2 against 0.5.
        rarePenguinData.changeToSpawnSomething = 0.2f;
        rarePenguinData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 0.25f),
            new SpawnableInfo(SpawnableItems.Penguin, 0.75f),
        };
        premadeSpawners.Add(SpawnerType.RarePenguin, rarePenguinData);

        SpawnerTypeData rampBeamPushData = new SpawnerTypeData();
        rampBeamPushData.changeToSpawnSomething = 0.66f;
        rampBeamPushData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 0.3f),
            new SpawnableInfo(SpawnableItems.Ramp, 0.6f),
            new SpawnableInfo(SpawnableItems.BeamPlatformPush, 0.5f),
        };
        premadeSpawners.Add(SpawnerType.RampBeamPush, rampBeamPushData);

        SpawnerTypeData allRampsData = new SpawnerTypeData();
        // AllRamps adds RocketRamp and BoosterTwoSided to the RampBeamPush list. Its weights sum
        // to 2.4, giving each 0.5 entry about 21% of picks.
        allRampsData.changeToSpawnSomething = 0.66f;
        allRampsData.info = new SpawnableInfo[]
        {
            new SpawnableInfo(SpawnableItems.Mine, 0.3f),
            new SpawnableInfo(SpawnableItems.Ramp, 0.6f),
            new SpawnableInfo(SpawnableItems.BeamPlatformPush, 0.5f),
            new SpawnableInfo(SpawnableItems.RocketRamp, 0.5f),
            new SpawnableInfo(SpawnableItems.BoosterTwoSided, 0.5f),
        };
        premadeSpawners.Add(SpawnerType.AllRamps, allRampsData);
    }
}
