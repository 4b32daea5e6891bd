/*
 * Rains burning tyres of two sizes from above the screen for a sudden-death phase. Awake caches
 * the screen edges, loads both tyre prefabs and reads the match mode. Invoke primes a 0.2 s timer
 * and sets active, and each time the timer runs out Update spawns one tyre, parented here and
 * queued in tyres. The queue is trimmed from its oldest end, and Reset destroys whatever remains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class SuddenDeathBurningTyres : MonoBehaviour, ISuddenDeath
{

    public enum ShowerType
    {
        BurningTyres,
    }

    ShowerType showerType;
    GameObject tyreAsteroidprefab;
    GameObject tyreAsteroidprefab2;

    /// <summary>
    /// Index 0 is the earliest tyre still alive, which is where trimming starts.
    /// </summary>
    List<GameObject> tyres;

    bool active;

    float spawnIntervalTyres = 0.2f;
    int maxTyresOnScreen = 30;

    float screenTop;
    float screenLeft;
    float screenRight;

    int tyresSpawned;


    float spawnTimer;

    bool isMultiplayer = false;

    // Use this for initialization
    void Awake()
    {
        // Top y and side x of the visible area in world space, taken at the near clip plane;
        // Camera.main must exist when Awake runs.
        screenTop = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 1.0F, Camera.main.nearClipPlane)).y;
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 0.0F, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0F, 0.0F, Camera.main.nearClipPlane)).x;
        tyreAsteroidprefab = (GameObject)Resources.Load("Sudden Death Prefabs/TyreAsteroid");
        tyreAsteroidprefab2 = (GameObject)Resources.Load("Sudden Death Prefabs/TyreSmallAsteroid");
        tyres = new List<GameObject>(maxTyresOnScreen / 2);

        Debug.Log("capacity: " + tyres.Capacity);

        // Read once here; Update's trim path depends on this value.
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
            GameObject tyre = null;

                // Range(0,100) yields 0 to 99, so values 51 to 99 (49 in 100) pick the large tyre
                // and 0 to 50 (51 in 100) pick the small one.
                if (UnityEngine.Random.Range(0,100) > 50)
                    tyre = (GameObject)Instantiate(tyreAsteroidprefab, new Vector3(screenRandom, screenTop + 100, 0), Quaternion.identity);
                else
                    tyre = (GameObject)Instantiate(tyreAsteroidprefab2, new Vector3(screenRandom, screenTop + 100, 0), Quaternion.identity);
                // No force is applied here, unlike the other showers; tyres start 100 world units
                // above the top edge.
                tyre.transform.parent = this.gameObject.transform;
                tyres.Add(tyre);
                tyresSpawned++;

                // A fixed 0.2 s gap with no bursts or pauses; any overshoot below zero is
                // discarded.
                spawnTimer = spawnIntervalTyres;

            // Bumps the shared asteroidsFallen counter once per tyre, only when that feature is
            // enabled.
            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.asteroidsFallen++;
            }


            // When the count hits 30, the five oldest objects are dropped.
            if (tyres.Count == maxTyresOnScreen)
            {
                for (int i = 4; i >= 0; i--)
                {
                    if (isMultiplayer)
                    {
                        NetworkServer.Destroy(tyres[i]);
                    }
                    else
                    {
                        Destroy(tyres[i]);
                    }
                    tyres.RemoveAt(i);
                }
            }

        }

    }

    /// <summary>
    /// Only one shower type exists, so Invoke just restarts the timer and counter and turns
    /// spawning on.
    /// </summary>
    public void Invoke()
    {

            showerType = ShowerType.BurningTyres;
            spawnTimer = spawnIntervalTyres;
            tyresSpawned = 0;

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
    /// Removes every tracked tyre with a local Destroy, then clears the list and stops spawning.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject tyre in tyres)
        {
            Destroy(tyre);
        }

        tyres.Clear();
        active = false;
    }

    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.BurningTyres;
    }
}
