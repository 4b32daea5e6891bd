/*
 * Drops tyres of two prefab sizes from above the screen every half second while active, pushing
 * each one down on spawn. Invoke picks a shower type and first delay and starts the timer that
 * Update counts down. Every tyre is kept in a list: the five oldest are destroyed when it reaches
 * 30, and Reset destroys them all. Retract and Stop only halt new spawns. Whether spawning and
 * destruction go through the network server is decided once in Awake from the match settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SuddenDeathTyres : MonoBehaviour, ISuddenDeath
{
    public enum ShowerType
    {
        Asteroids,
        Cows,
    };
    
    private ShowerType showerType;

    private GameObject bigTyrePrefab;
    private GameObject smallTyrePrefab;
    private List<GameObject> tyres;
    
    private bool active = false;
    private float screenTop;
    private float screenLeft;
    private float screenRight;
    private int cowsSpawned;
    private float spawnTimer;
    private float spawnIntervalAsteroids = .5f;
    private float spawnIntervalCows = .1f;
    private int maxTyresOnScreenAsteroids = 30;
    private bool isMultiplayer;

    // Use this for initialization
    void Awake()
    {
        // World-space edges are captured once from the main camera, so it must exist when Awake
        // runs.
        screenTop = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, Camera.main.nearClipPlane)).y;
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, Camera.main.nearClipPlane)).x;
        smallTyrePrefab = (GameObject)Resources.Load("Level Items/LooseTyreSmall");
        bigTyrePrefab = (GameObject)Resources.Load("Level Items/LooseTyreBig");

        // Starts with capacity 30 / 2 = 15; the trim keeps the list at no more than 30 entries.
        tyres = new List<GameObject>(maxTyresOnScreenAsteroids / 2);
        Debug.Log("capacity: " + tyres.Capacity);

        // Find if game is single or multiplayer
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

        // The timer is reset rather than carried over, so at most one tyre spawns per frame.
        spawnTimer -= Time.deltaTime;
        if (spawnTimer <= 0)
        {
            float x = Random.Range(screenLeft, screenRight);
            GameObject obj = null;

            float n = Random.Range(0f, 1f);
            // n is drawn from 0 to 1, so above .5 picks the small tyre and otherwise the big one,
            // roughly even odds.
            if(n > .5f)
            {
                obj = (GameObject)GameObject.Instantiate(smallTyrePrefab, new Vector3(x, screenTop + 100, 0), Quaternion.identity);
            }
            else
            {
                obj = (GameObject)GameObject.Instantiate(bigTyrePrefab, new Vector3(x, screenTop + 100, 0), Quaternion.identity);
            }
            obj.transform.parent = this.gameObject.transform;
            tyres.Add(obj);

            // The 500 to 1000 downward force goes only to the Rigidbody2D on the root object, so
            // each tyre prefab needs one there.
            float vy = Random.Range(500f, 1000f);
            obj.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -vy));
            
            // The 0.5 s interval applies after every spawn, whichever shower type Invoke chose.
            spawnTimer = spawnIntervalAsteroids;

            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.asteroidsFallen++;
            }
            // Spawn the object if it's a multiplayer game
            if (isMultiplayer)
            {
                obj.AddComponent<SyncTransform>();
                obj.AddComponent<NetworkIdentity>();
                // The shower type chosen in Invoke is appended to form the string parsed into the
                // asset id.
                ClientScene.RegisterPrefab(obj, NetworkHash128.Parse("Asteroid" + showerType));
                NetworkServer.Spawn(obj);
            }

            // Clean up list of old asteroids, destroy about a quarter at a time to keep everything smooth
            if (tyres.Count == maxTyresOnScreenAsteroids)
            {
                // Add appends, so indices 0 to 4 are the oldest five. Removing from 4 downward
                // keeps the lower indices from shifting, and the count drops from 30 to 25.
                for (int i = 4; i >= 0; i--)
                {
                    if (isMultiplayer)
                    {
                        NetworkServer.Destroy(tyres[i]);
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(tyres[i]);
                    }
                        
                    tyres.RemoveAt(i);
                }
            }
        }
    }

    public void Invoke()
    {
        // Cow shower
        if(Random.Range(0,100) == 1)
        {
            // Reached when Random.Range(0, 100), one of 0 to 99, returns 1: a 1 in 100 chance per
            // Invoke.
            showerType = ShowerType.Cows;
            // Only the first delay becomes 0.1 s; later spawns follow the 0.5 s reset in Update.
            spawnTimer = spawnIntervalCows;
            cowsSpawned = 0;
            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.cowMeteors = true;
            }
        }
        // Asteroid shower
        else
        {
            showerType = ShowerType.Asteroids;
            // Asteroid showers wait 0.5 s before the first tyre.
            spawnTimer = spawnIntervalAsteroids;
        }
        active = true;
    }

    public void Retract(bool fastRetract)
    {
        // Stops spawning only; tyres already dropped remain.
        active = false;
    }

    public void Stop()
    {
        active = false;
    }

    public void Reset()
    {
        // Destroys every tracked tyre using the same network choice as spawning, then clears the
        // list so the trim count restarts.
        foreach (GameObject tyre in tyres)
        {
            if (isMultiplayer)
            {
                NetworkServer.Destroy(tyre);
            }
            else
            {
                UnityEngine.Object.Destroy(tyre);
            }
        }
        tyres.Clear();

        active = false;
    }

    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        // Returns the caller's list unchanged.
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.Tyres;
    }
}
