/*
 * Drops footballs from above the screen at a steady pace for a sudden-death phase. Awake caches
 * the screen edges, loads the football prefab and reads the match mode. Invoke rolls a shower
 * type, primes the timer and sets active, and Update then spawns one football per elapsed
 * interval. In multiplayer each football is network-spawned and later removed through the server.
 * The footballs list holds spawned objects oldest first, both for trimming and for Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class SuddenDeathFootball : MonoBehaviour, ISuddenDeath
{
    public enum ShowerType
    {
        Asteroids,
        Cows,
    }

    /// <summary>
    /// Update spawns footballs for either value; the type only changes the first delay and the
    /// network registration key.
    /// </summary>
    ShowerType showerType;
    GameObject footballAsteroidPrefab;

    /// <summary>
    /// Index 0 holds the earliest football still alive.
    /// </summary>
    List<GameObject> footballs;

    bool active;

    float spawnIntervalAsteroids = 0.5f;
    float spawnIntervalCows = 0.1f;
    int maxAsteroidsOnScreen = 30;

    float screenTop;
    float screenLeft;
    float screenRight;

    int cowsSpawned;


    float spawnTimer;

    bool isMultiplayer = false;

    // Use this for initialization
    void Awake()
    {
        screenTop = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 1.0F, Camera.main.nearClipPlane)).y;
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 0.0F, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0F, 0.0F, Camera.main.nearClipPlane)).x;
        footballAsteroidPrefab = (GameObject)Resources.Load("Sudden Death Prefabs/FootballAsteroid");


        footballs = new List<GameObject>(maxAsteroidsOnScreen / 2);

        Debug.Log("capacity: " + footballs.Capacity);

        // Read once in Awake; it selects between network and local handling in Update and Reset.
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
            GameObject football = null;

            // Spawned 100 world units above the top edge at a random x between the side edges.
            football = (GameObject)Instantiate(footballAsteroidPrefab, new Vector3(screenRandom, screenTop + 100, 0), Quaternion.identity);
            football.transform.parent = this.gameObject.transform;
            footballs.Add(football);

            // The downward force is drawn from 500 to 1000 for each football, so fall speeds vary.
            float forceMultiplier = UnityEngine.Random.Range(500.0f, 1000.0f);
            football.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -forceMultiplier));

            // Every spawn after the first waits 0.5 s, whichever type Invoke picked; any overshoot
            // below zero is dropped.
            spawnTimer = spawnIntervalAsteroids;
            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.asteroidsFallen++;
            }




            if (isMultiplayer)
            {

                football.AddComponent<SyncTransform>();
                football.AddComponent<NetworkIdentity>();

                // The registration key is built from the text Asteroid plus the enum name, so
                // Asteroids and Cows rolls use different keys.
                ClientScene.RegisterPrefab(football, NetworkHash128.Parse("Asteroid" + showerType));
                NetworkServer.Spawn(football);
            }


            // When the count hits 30 the five oldest are dropped.
            if (footballs.Count == maxAsteroidsOnScreen)
            {
                for (int i = 4; i >= 0; i--)
                {
                    if (isMultiplayer)
                    {
                        NetworkServer.Destroy(footballs[i]);
                    }
                    else
                    {
                        Destroy(footballs[i]);
                    }
                    footballs.RemoveAt(i);
                }
            }

        }

    }

    public void Invoke()
    {
        // Values run 0 to 99; only 1 (1 in 100) selects Cows, which here just shortens the first
        // delay to 0.1 s and sets the cowMeteors flag when enabled.
        int num = UnityEngine.Random.Range(0, 100);

        if (num == 1)
        {

            showerType = ShowerType.Cows;
            spawnTimer = spawnIntervalCows;
            cowsSpawned = 0;

            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.cowMeteors = true;
            }
        }
        else
        {
            showerType = ShowerType.Asteroids;
            spawnTimer = spawnIntervalAsteroids;

        }

        active = true;
    }

    /// <summary>
    /// fastRetract is ignored; spawning stops and existing footballs stay until Reset.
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
    /// In multiplayer this destroys through the server, matching how the footballs were spawned,
    /// then clears the list.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject football in footballs)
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

        footballs.Clear();
        active = false;
    }

    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.Football;
    }
}
