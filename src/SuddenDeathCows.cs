/*
 * Rains cow asteroids in bursts during a sudden-death phase, playing a cow sound at each drop.
 * Awake caches the screen edges, loads the cow prefab and reads the match mode once. Invoke primes
 * the timer, sets the cowMeteors metadata flag when that feature is enabled, and sets active.
 * Update then spawns one cow per elapsed interval into cows, which is trimmed from its oldest end
 * once it fills. Reset destroys all tracked cows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class SuddenDeathCows : MonoBehaviour, ISuddenDeath
{
    public enum ShowerType
    {
        Cows,
    }

    ShowerType showerType;
    GameObject cowAsteroidprefab;

    /// <summary>
    /// Index 0 is the earliest cow still tracked.
    /// </summary>
    List<GameObject> cows;

    bool active;

    float spawnIntervalCows = 0.5f;
    int maxCowsOnScreen = 30;

    float screenTop;
    float screenLeft;
    float screenRight;

    /// <summary>
    /// Position within the current burst of 15.
    /// </summary>
    int cowsSpawned;


    float spawnTimer;

    bool isMultiplayer = false;

    // Use this for initialization
    void Awake()
    {
        screenTop = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 1.0F, Camera.main.nearClipPlane)).y;
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 0.0F, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0F, 0.0F, Camera.main.nearClipPlane)).x;
        cowAsteroidprefab = (GameObject)Resources.Load("Sudden Death Prefabs/CowAsteroid");


        cows = new List<GameObject>(maxCowsOnScreen / 2);

        Debug.Log("capacity: " + cows.Capacity);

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
            // One of three cow sounds plays on each spawn, before the object is created.
            string[] soundName = new string[]{ "cow1", "cow2", "cow5"};
            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(soundName, 0.7f, 1f, 1f, true);

            float screenRandom = UnityEngine.Random.Range(screenLeft, screenRight);
            GameObject asteroid = null;

                asteroid = (GameObject)Instantiate(cowAsteroidprefab, new Vector3(screenRandom, screenTop + 100, 0), Quaternion.identity);
                asteroid.transform.parent = this.gameObject.transform;
                // Force and spin go to the child body named cow_body_blue rather than the root: a
                // fixed downward push of 2000 and a random torque.
                asteroid.transform.Find("cow_body_blue").gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -2000));
                // This is the integer overload of Range, so the torque is a whole number from
                // -5111111 to 5111110.
                asteroid.transform.Find("cow_body_blue").gameObject.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-5111111, 5111111));
                cows.Add(asteroid);
                cowsSpawned++;

                spawnTimer = spawnIntervalCows;
                // Timing example: with the 0.5 s interval the first cow drops 0.5 s after Invoke
                // and the fifteenth at about 7.5 s, after which the timer is set to 5 for a pause
                // before the next burst.
                if (cowsSpawned >= 15)
                {
                    spawnTimer = 5;
                    cowsSpawned = 0;
                }

            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                // Counts each cow in the shared asteroidsFallen counter, only when that feature is
                // enabled.
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.asteroidsFallen++;
            }


            // The trim runs when the list reaches exactly 30 and removes the five oldest.
            if (cows.Count == maxCowsOnScreen)
            {
                for (int i = 4; i >= 0; i--)
                {
                    if (isMultiplayer)
                    {
                        NetworkServer.Destroy(cows[i]);
                    }
                    else
                    {
                        Destroy(cows[i]);
                    }
                    cows.RemoveAt(i);
                }
            }

        }

    }

    /// <summary>
    /// Restarting cowsSpawned means every new activation begins with a full burst of 15.
    /// </summary>
    public void Invoke()
    {
        showerType = ShowerType.Cows;
        spawnTimer = spawnIntervalCows;
        cowsSpawned = 0;

        if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
        {
            SingletonBase<GameManager>.Instance.EveryplayManager.metadata.cowMeteors = true;
        }

        active = true;
    }

    /// <summary>
    /// fastRetract is ignored; cows already dropped stay in the scene.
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
    /// Every tracked cow is removed with a local Destroy, then the list is cleared and spawning
    /// stops.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject asteroid in cows)
        {
            Destroy(asteroid);
        }

        cows.Clear();
        active = false;
    }

    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.Cows;
    }
}
