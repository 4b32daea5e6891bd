/*
 * Showers the arena with a random pick among several loaded prefabs, dropping each from above the
 * screen. Each spawned object is pushed downward and spun. Invoke chooses the shower type and
 * first delay and starts the timer that Update counts down. Every spawn is kept in a list: the
 * oldest five are destroyed when it reaches 30, and Reset destroys them all. Retract and Stop only
 * stop new spawns. Whether spawning and destruction go through the network server is decided once
 * in Awake from the match settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SuddenDeathRandomItems : MonoBehaviour, ISuddenDeath
{
    public enum ShowerType
    {
        Asteroids,
        Cows,
    };
    
    private ShowerType showerType;

    private GameObject smallTyrePrefab;
    private GameObject bigTyrePrefab;
    private GameObject minePrefab;
    private GameObject penguinPrefab;
    private GameObject cowPrefab;
    private GameObject footballAsteroidPrefab;
    private List<GameObject> items;
    
    private bool active = false;
    private float screenTop;
    private float screenLeft;
    private float screenRight;
    private int cowsSpawned;
    private float spawnTimer;
    private float spawnIntervalAsteroids = .5f;
    private float spawnIntervalCows = .1f;
    private int maxMinesOnScreenAsteroids = 30;
    private bool isMultiplayer;

    // Use this for initialization
    void Awake()
    {
        // Screen bounds are captured once, so later camera changes do not move the spawn band.
        screenTop = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, Camera.main.nearClipPlane)).y;
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, Camera.main.nearClipPlane)).x;
        // Update passes these references straight to Instantiate, so each load must succeed before
        // spawning starts.
        smallTyrePrefab = (GameObject)Resources.Load("Level Items/LooseTyreSmall");
        bigTyrePrefab = (GameObject)Resources.Load("Level Items/LooseTyreBig");
        minePrefab = (GameObject)Resources.Load("Level Items/Mine");
        penguinPrefab = (GameObject)Resources.Load("Level Items/Penguin");
        cowPrefab = (GameObject)Resources.Load("Level Items/Cow");
        footballAsteroidPrefab = (GameObject)Resources.Load("Sudden Death Prefabs/FootballAsteroid");

        // 30 / 2 gives an initial capacity of 15; the list grows past it as needed.
        items = new List<GameObject>(maxMinesOnScreenAsteroids / 2);
        Debug.Log("capacity: " + items.Capacity);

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

        spawnTimer -= Time.deltaTime;
        if (spawnTimer <= 0)
        {
            // One random x is shared by whichever prefab the switch picks.
            float x = Random.Range(screenLeft, screenRight);
            GameObject obj = null;

            switch(Random.Range(1, 6))
            {
                case 1:
                    obj = (GameObject)GameObject.Instantiate(smallTyrePrefab, new Vector3(x, screenTop + 100, 0), Quaternion.identity);
                    break;
                case 2:
                    obj = (GameObject)GameObject.Instantiate(bigTyrePrefab, new Vector3(x, screenTop + 100, 0), Quaternion.identity);
                    break;
                case 3:
                    obj = (GameObject)GameObject.Instantiate(minePrefab, new Vector3(x, screenTop + 100, 0), Quaternion.identity);
                    break;
                case 4:
                    obj = (GameObject)GameObject.Instantiate(penguinPrefab, new Vector3(x, screenTop + 100, 0), Quaternion.identity);
                    break;
                case 5:
                    obj = (GameObject)GameObject.Instantiate(cowPrefab, new Vector3(x, screenTop + 100, 0), Quaternion.identity);
                    break;
                case 6:
                    obj = (GameObject)GameObject.Instantiate(footballAsteroidPrefab, new Vector3(x, screenTop + 100, 0), Quaternion.identity);
                    break;
                default:
                    obj = (GameObject)GameObject.Instantiate(penguinPrefab, new Vector3(x, screenTop + 100, 0), Quaternion.identity);
                    break;

            }
            // Parenting to this object keeps every spawned item under it in the hierarchy.
            obj.transform.parent = this.gameObject.transform;
            items.Add(obj);

            // Force and torque are drawn once per spawn and applied identically to every
            // Rigidbody2D under the object, so a prefab built from several bodies gets one push.
            // For example, vy = 300 adds (0, -300) to each body.
            float vy = Random.Range(100f, 500f);
            float torque = Random.Range(-60000f, 60000f);
            Rigidbody2D[] objectBodies = obj.GetComponentsInChildren<Rigidbody2D>();
            for (int i = 0; i < objectBodies.Length; i++)
            {
                objectBodies[i].AddForce(new Vector2(0, -vy));
                objectBodies[i].AddTorque(torque);
            }
            // Every spawn resets the timer to the 0.5 s interval, whichever shower type Invoke
            // chose.
            spawnTimer = spawnIntervalAsteroids;

            // When the recorder is enabled, the counter rises by one for each spawn, not for each
            // shower.
            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.asteroidsFallen++;
            }

            // Spawn the object if it's a multiplayer game
            if (isMultiplayer)
            {
                obj.AddComponent<SyncTransform>();
                obj.AddComponent<NetworkIdentity>();
                // The shower type's name is part of the string parsed into the asset id, so the id
                // depends on which type Invoke picked.
                ClientScene.RegisterPrefab(obj, NetworkHash128.Parse("Asteroid" + showerType));
                NetworkServer.Spawn(obj);
            }

            // Clean up list of old asteroids, destroy about a quarter at a time to keep everything smooth
            if (items.Count == maxMinesOnScreenAsteroids)
            {
                // Going down from index 4, RemoveAt removes the five oldest, leaving 25.
                for (int i = 4; i >= 0; i--)
                {
                    // Indices 4 down to 0 hold the oldest entries because Add appends. Walking
                    // downward keeps the indices still to be removed from shifting, and the count
                    // goes from 30 to 25.
                    if (isMultiplayer)
                    {
                        NetworkServer.Destroy(items[i]);
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(items[i]);
                    }
                        
                    items.RemoveAt(i);
                }
            }
        }
    }

    public void Invoke()
    {
        // Cow shower
        if (Random.Range(0, 100) == 1)
        {
            // Random.Range(0, 100) returns one of the 100 integers 0 to 99, so matching 1 gives
            // this branch a 1 in 100 chance per Invoke.
            showerType = ShowerType.Cows;
            // The 0.1 s value only sets the first delay; Update then resets the timer to 0.5 s
            // after each spawn.
            spawnTimer = spawnIntervalCows;
            cowsSpawned = 0;
            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                // The flag is set here and not cleared anywhere in this class.
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.cowMeteors = true;
            }
        }
        // Asteroid shower
        else
        {
            showerType = ShowerType.Asteroids;
            // Asteroid showers wait the full 0.5 s before the first spawn.
            spawnTimer = spawnIntervalAsteroids;
        }
        active = true;
    }

    public void Retract(bool fastRetract)
    {
        // Halts spawning only; fastRetract is ignored and existing items stay in place.
        active = false;
    }

    public void Stop()
    {
        active = false;
    }

    public void Reset()
    {
        // Uses the same isMultiplayer flag as spawning, then clears the list so the count restarts
        // from zero.
        foreach (GameObject item in items)
        {
            if (isMultiplayer)
            {
                NetworkServer.Destroy(item);
            }
            else
            {
                UnityEngine.Object.Destroy(item);
            }
        }
        items.Clear();

        active = false;
    }

    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        // Returns the caller's list unchanged; this effect rules out no spawn position.
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.RandomItems;
    }
}
