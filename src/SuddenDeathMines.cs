/*
 * Drops spinning mines from above the screen at a steady pace during a sudden-death phase. Awake
 * caches the screen edges, loads the mine prefab from the level items and reads the match mode
 * once. Invoke rolls a shower type, primes the timer and sets active. Each time the timer expires,
 * Update spawns one mine with a random downward push and spin, network-spawns it in multiplayer,
 * and trims the mines list from its oldest end. Reset destroys all tracked mines the same way they
 * were created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class SuddenDeathMines : MonoBehaviour, ISuddenDeath
{
    public enum ShowerType
    {
        Asteroids,
        Cows,
    }

    /// <summary>
    /// Both values make Update spawn mines; the type only changes the first delay and the network
    /// registration key.
    /// </summary>
    ShowerType showerType;
    GameObject minePrefab;

    /// <summary>
    /// Index 0 is the earliest mine still alive, which is where trimming starts.
    /// </summary>
    List<GameObject> mines;

    bool active;

    float spawnIntervalAsteroids = 0.5f;
    float spawnIntervalCows = 0.1f;
    int maxMinesOnScreen = 30;

    float screenTop;
    float screenLeft;
    float screenRight;

    int cowsSpawned;


    float spawnTimer;

    bool isMultiplayer = false;

    // Use this for initialization
    void Awake()
    {
        // World-space top y and side x of the view at the near clip plane; Camera.main must exist
        // when Awake runs.
        screenTop = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 1.0F, Camera.main.nearClipPlane)).y;
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 0.0F, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0F, 0.0F, Camera.main.nearClipPlane)).x;
        minePrefab = (GameObject)Resources.Load("Level Items/Mine");


        mines = new List<GameObject>(maxMinesOnScreen / 2);

        Debug.Log("capacity: " + mines.Capacity);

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
            GameObject mine = null;

                // Starts 100 world units above the top edge at a random x across the screen width.
                mine = (GameObject)Instantiate(minePrefab, new Vector3(screenRandom, screenTop + 100, 0), Quaternion.identity);
                mine.transform.parent = this.gameObject.transform;
                mines.Add(mine);

                float forceMultiplier = UnityEngine.Random.Range(500.0f, 1000.0f);
                // Spin in either direction up to 50000 in magnitude, paired with a downward force
                // of 500 to 1000.
                float torqueRandom = UnityEngine.Random.Range(-50000.0f, 50000.0f);
                mine.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -forceMultiplier));
                mine.GetComponent<Rigidbody2D>().AddTorque(torqueRandom);

                // Every spawn after the first waits 0.5 s; because the overshoot is discarded, at
                // most one mine spawns per frame.
                spawnTimer = spawnIntervalAsteroids;

            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                // Counts each mine in the shared asteroidsFallen counter, only when that feature
                // is enabled.
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.asteroidsFallen++;
            }




            if (isMultiplayer)
            {

                // The NetworkIdentity is added before NetworkServer.Spawn, which needs one on the
                // object.
                mine.AddComponent<SyncTransform>();
                mine.AddComponent<NetworkIdentity>();

                ClientScene.RegisterPrefab(mine, NetworkHash128.Parse("Asteroid" + showerType));
                NetworkServer.Spawn(mine);
            }


            // The trim runs at exactly 30; the five oldest go.
            if (mines.Count == maxMinesOnScreen)
            {
                for (int i = 4; i >= 0; i--)
                {
                    if (isMultiplayer)
                    {
                        NetworkServer.Destroy(mines[i]);
                    }
                    else
                    {
                        Destroy(mines[i]);
                    }
                    mines.RemoveAt(i);
                }
            }

        }

    }

    public void Invoke()
    {
        // Range gives 0 to 99; only 1 (1 in 100) selects Cows, giving a 0.1 s first delay and
        // setting the cowMeteors flag when enabled, and every other value selects Asteroids.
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
    /// fastRetract is ignored; both Retract and Stop only halt new spawns.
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
    /// Follows Update's removal path for the current mode, then clears the list so the trim count
    /// starts over.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject mine in mines)
        {
            if (isMultiplayer)
            {
                NetworkServer.Destroy(mine);
            }
            else
            {
                Destroy(mine);
            }
        }

        mines.Clear();
        active = false;
    }

    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.Mine;
    }
}
