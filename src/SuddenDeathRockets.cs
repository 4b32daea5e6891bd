/*
 * Fires rockets upward from just below the bottom edge at a random x every half second while
 * active. Each instance is stored in a list until Reset destroys them all. Invoke starts the
 * timer, and Retract and Stop only halt new launches. Nothing here trims the list, so it grows by
 * one per launch until Reset clears it. Whether spawning and destruction go through the network
 * server is decided once in Awake from the match settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SuddenDeathRockets : MonoBehaviour, ISuddenDeath
{
    public enum ShowerType
    {
        Penguins,
    };
    
    private ShowerType showerType;

    private GameObject penguinAsteroidPrefab;
    private GameObject explosionPrefab;
    private List<GameObject> penguins;
    
    private bool active = false;
    private float screenTop;
    private float screenBottom;
    private float screenLeft;
    private float screenRight;
    private int cowsSpawned;
    private float spawnTimer;
    private float spawnIntervalAsteroids = .5f;
    private float spawnIntervalCows = .1f;
    private int maxPenguinsOnScreenAsteroids = 30;
    private bool isMultiplayer;
    private Utils.DynamicGameObjectPool _bulletPool;
    private Utils.DynamicGameObjectPool _explosionPool;

    // Use this for initialization
    void Awake()
    {
        // Bottom, left and right edges come from the viewport's lower corners and are captured
        // once.
        screenBottom = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane)).y;
        screenTop = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, Camera.main.nearClipPlane)).y;
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, Camera.main.nearClipPlane)).x;
        // Update reads a chineseRocket component from each instance of this prefab, so the prefab
        // must carry one.
        penguinAsteroidPrefab = (GameObject)Resources.Load("Level Items/ChineseLevelBullet");

        // Initial capacity is 30 / 2 = 15; with no trim in this class, the list simply keeps
        // growing past it.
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

        spawnTimer -= Time.deltaTime;
        if (spawnTimer <= 0)
        {
            float x = Random.Range(screenLeft, screenRight);
            GameObject obj = null;

            // Starting 44 units below the bottom edge keeps each rocket out of sight when it
            // appears.
            obj = (GameObject)GameObject.Instantiate(penguinAsteroidPrefab, new Vector3(x, screenBottom - 44, 0), Quaternion.identity);
            obj.transform.parent = this.gameObject.transform;
            
            penguins.Add(obj);

            chineseRocket bullet = obj.GetComponent<chineseRocket>();

            // The two negations cancel: -Vector3.up is (0, -1, 0), and multiplying by -32222 gives
            // (0, 32222, 0), which points upward. The second argument is passed through unchanged.
            bullet.SetBulletVelocity(-Vector3.up * (-32222), 3.5f);

            // The timer restarts at 0.5 s after each launch rather than carrying over the
            // overshoot.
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
                // The shower type is always Penguins here, so every rocket is registered under the
                // same string.
                ClientScene.RegisterPrefab(obj, NetworkHash128.Parse("Asteroid" + showerType));
                NetworkServer.Spawn(obj);
            }
        }
    }

    public void Invoke()
    {
        showerType = ShowerType.Penguins;
        // The first rocket launches 0.5 s after Invoke.
        spawnTimer = spawnIntervalAsteroids;
        active = true;
    }

    public void Retract(bool fastRetract)
    {
        active = false;
    }

    public void Stop()
    {
        active = false;
    }

    public void Reset()
    {
        // Destroys every rocket launched since the last Reset, using the same network choice as
        // spawning, then empties the list.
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
        // Returns the caller's list unchanged.
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.Rockets;
    }
}
