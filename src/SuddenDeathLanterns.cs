/*
 * Launches lantern rockets upward from below the screen during a sudden-death phase. Awake caches
 * the bottom, top and side edges and loads the lantern prefab. Invoke primes a 0.5 s timer and
 * sets active, and Update spawns one lantern per elapsed interval, handing its velocity to the
 * chineseRocket component on it. Spawned lanterns are kept in penguins and are removed only by
 * Reset.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class SuddenDeathLanterns : MonoBehaviour, ISuddenDeath {

    public enum ShowerType
    {
        Penguins
    }

    ShowerType showerType;
    GameObject penguinAsteroidPrefab;
    GameObject explosionPrefab;

    /// <summary>
    /// Holds every lantern spawned since the last Reset; Update never trims it.
    /// </summary>
    List<GameObject> penguins;

    bool active;

    float spawnIntervalAsteroids = 0.5f;
    float spawnIntervalCows = 0.1f;
    int maxPenguinsOnScreen = 30;

    float screenTop;
    float screenBottom;
    float screenLeft;
    float screenRight;

    int cowsSpawned;

    float spawnTimer;

    bool isMultiplayer = false;

	private Utils.DynamicGameObjectPool _bulletPool;
	private Utils.DynamicGameObjectPool _explosionPool;

    // Use this for initialization
    void Awake()
    {
        // Bottom edge y is needed here because lanterns start below the screen rather than above
        // it.
        screenBottom = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 0.0F, Camera.main.nearClipPlane)).y;
        screenTop = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 1.0F, Camera.main.nearClipPlane)).y;
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 0.0F, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0F, 0.0F, Camera.main.nearClipPlane)).x;
		penguinAsteroidPrefab = (GameObject) Resources.Load("Sudden Death Prefabs/LanternSuddenDeath");

        penguins = new List<GameObject>(maxPenguinsOnScreen / 2);

        Debug.Log("capacity: " + penguins.Capacity);

        // Read once in Awake; it decides whether lanterns are network-spawned and how Reset
        // removes them.
        isMultiplayer = SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Multiplayer;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
            return;

        spawnTimer -= Time.deltaTime;
        if (spawnTimer <= 0)
        {
            float screenRandom = UnityEngine.Random.Range(screenLeft, screenRight);
            GameObject penguin = null;

                // Starts 44 world units below the bottom edge at a random x between the side
                // edges.
                penguin = (GameObject)Instantiate(penguinAsteroidPrefab, new Vector3(screenRandom, screenBottom - 44, 0), Quaternion.identity);
                penguin.transform.parent = this.gameObject.transform;
                penguins.Add(penguin);

				// The prefab must carry a chineseRocket component; GetComponent returns null
				// otherwise and the next line would throw.
				chineseRocket r = penguin.GetComponent<chineseRocket>();

				// -Vector3.up times -18888 is (0, 18888, 0), so the lantern is sent straight up;
				// the second argument is passed through as given.
				r.SetBulletVelocity (-Vector3.up * -18888, 6.5f);
                spawnTimer = spawnIntervalAsteroids;

                if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
                {
                    SingletonBase<GameManager>.Instance.EveryplayManager.metadata.asteroidsFallen++;
                }

                // In multiplayer a sync component and an identity are added, then the object is
                // registered under a key built from Asteroid plus the enum name and spawned on the
                // server.
                if (isMultiplayer)
                {

                    penguin.AddComponent<SyncTransform>();
                    penguin.AddComponent<NetworkIdentity>();

                    ClientScene.RegisterPrefab(penguin, NetworkHash128.Parse("Asteroid" + showerType));
                    NetworkServer.Spawn(penguin);
                }
        }

    }

    /// <summary>
    /// With a single shower type, Invoke only primes the first 0.5 s delay and turns spawning on.
    /// </summary>
    public void Invoke()
    {
            showerType = ShowerType.Penguins;
            spawnTimer = spawnIntervalAsteroids;
        
        active = true;
    }

    /// <summary>
    /// fastRetract is ignored; lanterns already launched are left in place.
    /// </summary>
    public void Retract(bool fastRetract)
    {
        active = false;
    }

    public void Stop()
    {
        active = false;
    }

    /// <summary>
    /// Uses the server or a local Destroy according to the mode read in Awake, then empties the
    /// list.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject football in penguins)
        {
            if (isMultiplayer)
            {
                NetworkServer.Destroy(football);
            }
            else
            {
                Destroy(football);
            }
        }

        penguins.Clear();
        active = false;
    }

    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.Lanterns;
    }
}
