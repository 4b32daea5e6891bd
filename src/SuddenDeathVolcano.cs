/*
 * Launches asteroids upward from a spawn point with random sideways and upward force while active,
 * playing a random fireball sound with each launch. Invoke plays a sound, sets a short random
 * first delay and starts the timer. Launches then follow every half second. Retract and Stop halt
 * launches, and Reset destroys every tracked asteroid. This class checks NetworkServer.active at
 * each spawn, trim and reset instead of caching a mode in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SuddenDeathVolcano : MonoBehaviour, ISuddenDeath
{
    public enum ShowerType
    {
        Volcano,
    };
    
    private ShowerType showerType;

    private GameObject asteroidPrefab;
    private List<GameObject> asteroids;
    
    private bool active = false;
    private float screenLeft;
    private float screenRight;
    private int cowsSpawned;
    private float spawnTimer;
    private float spawnIntervalAsteroids = .5f;
    private int maxAsteroidsOnScreen = 30;

    // Use this for initialization
    void Awake()
    {
        // Only the horizontal edges are needed, because the fallback spawn point sits at their
        // midpoint.
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, Camera.main.nearClipPlane)).x;
        asteroidPrefab = (GameObject)Resources.Load("Sudden Death Prefabs/VolcanoAsteroid");

        // Initial capacity is 30 / 2 = 15; the trim keeps the list at no more than 30 entries.
        asteroids = new List<GameObject>(maxAsteroidsOnScreen / 2);
        Debug.Log("capacity: " + asteroids.Capacity);
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
            return;

        spawnTimer -= Time.deltaTime;
        if (spawnTimer <= 0)
        {

            // Invoke always sets Volcano, so this branch runs on every tick once the effect is
            // active.
            if (showerType == ShowerType.Volcano)
            {
                string[] fireballSounds = { "Fireball1", "Fireball2", "Fireball3", "Fireball4" };
                SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(fireballSounds, 1f, Random.Range(.8f, 1.1f));

                // The fallback is the horizontal midpoint at y = 65, used unless this object has a
                // child transform named AsteroidSpawn.
                Vector3 point = new Vector3((screenLeft + screenRight) / 2, 65, 0);
                if (this.gameObject.transform.Find("AsteroidSpawn"))
                {
                    point = this.gameObject.transform.Find("AsteroidSpawn").transform.position;
                }

                GameObject obj = (GameObject)GameObject.Instantiate(asteroidPrefab, point, Quaternion.identity);
                obj.transform.parent = this.gameObject.transform;

                asteroids.Add(obj); 
                

                // Both forces are drawn fresh for each asteroid; for example, vx = 0 and vy =
                // 1,300,000 push it straight up.
                float vx = Random.Range(-400000f, 400000f);
                float vy = Random.Range(1000000f, 1600000f);

                obj.GetComponent<Rigidbody2D>().AddForce(new Vector2(vx, vy));

                // The timer is reset to 0.5 s after each launch.
                spawnTimer = spawnIntervalAsteroids;

                // Spawn the object if it's a multiplayer game
                if (NetworkServer.active)
                {
                    // Whether the server is active is checked on every launch, so an asteroid is
                    // network-spawned only if the server runs at that moment.
                    obj.AddComponent<SyncTransform>();
                    obj.AddComponent<NetworkIdentity>();
                    ClientScene.RegisterPrefab(obj, NetworkHash128.Parse("Asteroid" + showerType));
                    NetworkServer.Spawn(obj);
                }
            }
            


            // Clean up list of old asteroids, destroy about a quarter at a time to keep everything smooth
            if (asteroids.Count == maxAsteroidsOnScreen)
            {
                // Indices 4 down to 0 are the five oldest, because Add appends. Walking downward
                // keeps the indices still to be removed in place, and the count drops from 30 to
                // 25.
                for (int i = 4; i >= 0; i--)
                {
                    if (NetworkServer.active)
                    {
                        NetworkServer.Destroy(asteroids[i]);
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(asteroids[i]);
                    }
                        
                    asteroids.RemoveAt(i);
                }
            }
        }
    }

    public void Invoke()
    {
        showerType = ShowerType.Volcano;
        // The first launch comes 0.05 to 0.6 s after Invoke; later launches follow the fixed 0.5 s
        // interval.
        spawnTimer = Random.Range(.05f, .6f);
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("VolcanoLoop", .7f, 1, 1, false);
        active = true;
    }

    public void Retract(bool fastRetract)
    {
        // Halts launches only; asteroids already in flight stay until trimmed or Reset.
        active = false;
    }

    public void Stop()
    {
        active = false;
    }

    /// <summary>
    /// Asteroids spawned over the network are destroyed over the network, as in the trim.
    /// </summary>
    public void Reset()
    {
        // Each asteroid is checked against the server state at the moment of Reset, then the list
        // is emptied.
        foreach (GameObject asteroid in asteroids)
        {
            if (NetworkServer.active)
            {
                NetworkServer.Destroy(asteroid);
            }
            else
            {
                UnityEngine.Object.Destroy(asteroid);
            }
        }
        asteroids.Clear();

        active = false;
    }

    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        // Returns the caller's list unchanged.
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.Volcano;
    }
}
