/*
 * Drops penguins from above the visible area at a fixed half-second interval while active. Each
 * spawned instance goes into a list so the oldest can be trimmed and all of them can be cleared
 * later. Invoke arms the timer and starts spawning. Retract and Stop only halt new spawns and
 * leave existing penguins in place, while Reset destroys every tracked penguin and halts. Whether
 * spawning and destroying go through the network server is decided once in Awake from the match
 * settings, so both paths agree for the component's lifetime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SuddenDeathPenguins : MonoBehaviour, ISuddenDeath
{
    public enum ShowerType
    {
        Penguins,
    };
    
    private ShowerType showerType;

    private GameObject penguinAsteroidPrefab;
    private List<GameObject> penguins;
    
    private bool active = false;
    private float screenTop;
    private float screenLeft;
    private float screenRight;
    private int cowsSpawned;
    private float spawnTimer;
    private float spawnIntervalAsteroids = .5f;
    private float spawnIntervalCows = .1f;
    private int maxPenguinsOnScreenAsteroids = 30;
    private bool isMultiplayer;

    // Use this for initialization
    void Awake()
    {
        // Screen edges are converted to world space once here; if the camera later moves or
        // changes size, spawn positions still use these values.
        screenTop = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, Camera.main.nearClipPlane)).y;
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, Camera.main.nearClipPlane)).x;
        penguinAsteroidPrefab = (GameObject)Resources.Load("Level Items/Penguin");

        // Initial capacity is 30 / 2 = 15. The list grows past that, and once it first reaches 30,
        // the trim in Update keeps it between 25 and 30 entries.
        penguins = new List<GameObject>(maxPenguinsOnScreenAsteroids / 2);
        Debug.Log("capacity: " + penguins.Capacity);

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

        // The timer is reset to the interval rather than carried over, so a long frame that pushes
        // it well below zero still spawns only one penguin.
        spawnTimer -= Time.deltaTime;
        if (spawnTimer <= 0)
        {
            float x = Random.Range(screenLeft, screenRight);
            GameObject obj = null;
            // Places each penguin out of sight, 100 units above the top edge, at a random x within
            // the screen width.
            obj = (GameObject)GameObject.Instantiate(penguinAsteroidPrefab, new Vector3(x, screenTop + 100, 0), Quaternion.identity);
            obj.transform.parent = this.gameObject.transform;
            
            // Add appends, so the list stays in spawn order and its lowest indices always hold the
            // oldest penguins that the trim removes.
            penguins.Add(obj);

            spawnTimer = spawnIntervalAsteroids;

            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.asteroidsFallen++;
            }
            // Spawn the object if it's a multiplayer game
            if (isMultiplayer)
            {
                // NetworkIdentity is added at runtime before Spawn, and the shower type's name is
                // appended to form the string parsed into the asset id.
                obj.AddComponent<SyncTransform>();
                obj.AddComponent<NetworkIdentity>();
                ClientScene.RegisterPrefab(obj, NetworkHash128.Parse("Asteroid" + showerType));
                NetworkServer.Spawn(obj);
            }

            // Clean up list of old asteroids, destroy about a quarter at a time to keep everything smooth
            if (penguins.Count == maxPenguinsOnScreenAsteroids)
            {
                // Going down from index 4 removes the five oldest and leaves 25.
                for (int i = 4; i >= 0; i--)
                {
                    // The destroy path follows the same isMultiplayer flag as spawning, so
                    // penguins spawned through the server are also removed through it.
                    if (isMultiplayer)
                    {
                        NetworkServer.Destroy(penguins[i]);
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(penguins[i]);
                    }
                        
                    penguins.RemoveAt(i);
                }
            }
        }
    }

    public void Invoke()
    {
        showerType = ShowerType.Penguins;
        // The first penguin appears a full 0.5 s after Invoke.
        spawnTimer = spawnIntervalAsteroids;
        active = true;
    }

    public void Retract(bool fastRetract)
    {
        // Only stops new spawns; fastRetract is ignored and falling penguins stay until trimmed or
        // Reset.
        active = false;
    }

    public void Stop()
    {
        active = false;
    }

    public void Reset()
    {
        // Destroys every tracked penguin, not just the oldest five, then empties the list so a
        // later Invoke starts counting from zero.
        foreach (GameObject penguinAsteroid in penguins)
        {
            if (isMultiplayer)
            {
                NetworkServer.Destroy(penguinAsteroid);
            }
            else
            {
                UnityEngine.Object.Destroy(penguinAsteroid);
            }
        }
        penguins.Clear();

        active = false;
    }

    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        // Returns the caller's list unchanged, so this effect blocks no spawn position.
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.Penguins;
    }
}
