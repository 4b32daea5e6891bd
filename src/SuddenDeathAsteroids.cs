/*
 * Runs a timed rain of falling objects for a sudden-death phase, picking one of three kinds per
 * activation: plain asteroids, bursts of cow asteroids, or spinning mines. Awake caches the
 * camera's world-space edges, loads the three prefabs and reads the match mode once. Invoke then
 * chooses the kind, primes spawnTimer and sets active, after which Update spawns one object each
 * time the timer runs out. Every spawned object is parented under this object and kept in
 * asteroids, which also serves as the oldest-first queue for trimming. Retract and Stop only halt
 * spawning, while Reset destroys everything tracked and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class SuddenDeathAsteroids : MonoBehaviour, ISuddenDeath
{
    public enum ShowerType
    {
        Asteroids,
        Cows,
        Mines,
    }

    /// <summary>
    /// Chosen in Invoke and read by Update on every spawn, so an activation produces a single kind
    /// until Invoke runs again.
    /// </summary>
    ShowerType showerType;
	GameObject asteroidPrefab;
    GameObject cowAsteroidprefab;
    GameObject mineAsteroidPrefab;

    /// <summary>
    /// Update appends at the end, so index 0 is always the earliest object still tracked.
    /// </summary>
    List<GameObject> asteroids;

    bool active;

    float spawnIntervalAsteroids = 0.5f;
    float spawnIntervalCows = 0.1f;
    float spawnIntervalMines = 0.5f;
    int maxAsteroidsOnScreen = 30;

    float screenTop;
    float screenLeft;
    float screenRight;

    /// <summary>
    /// Position within the current cow burst; Update sets it back to 0 after the fifteenth cow.
    /// </summary>
    int cowsSpawned;


	float spawnTimer;

    bool isMultiplayer = false;

    // Use this for initialization
    void Awake()
    {
        // Viewport (0,1) maps to the top edge, (0,0) to bottom-left and (1,0) to bottom-right, so
        // only the y of the first and the x of the others are kept; Camera.main must exist when
        // Awake runs.
        screenTop = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 1.0F, Camera.main.nearClipPlane)).y;
        screenLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0F, 0.0F, Camera.main.nearClipPlane)).x;
        screenRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0F, 0.0F, Camera.main.nearClipPlane)).x;
        asteroidPrefab = (GameObject)Resources.Load("Sudden Death Prefabs/Asteroid");
        cowAsteroidprefab = (GameObject)Resources.Load("Sudden Death Prefabs/CowAsteroid");
        mineAsteroidPrefab = (GameObject)Resources.Load("Level Items/Mine");


        // Starts with room for 15; the list grows by itself as spawns approach the cap of 30.
        asteroids = new List<GameObject>(maxAsteroidsOnScreen/2);

        Debug.Log("capacity: " + asteroids.Capacity);

        // Read once here, so a mode change after Awake is not seen by Update or Reset.
        isMultiplayer = SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Multiplayer;

    }

	// Use this for initialization
	void Start () {
	    
    }
	
	// Update is called once per frame
	void Update () {
        if (!active)
            return;

		// At most one object per frame: the timer is reset to the interval instead of having the
		// overshoot carried over, so a long frame does not cause catch-up spawns.
		spawnTimer -= Time.deltaTime;
		if(spawnTimer <= 0)
		{
            float screenRandom = UnityEngine.Random.Range(screenLeft, screenRight);
            GameObject asteroid = null;

                if (showerType == ShowerType.Asteroids)
                {
                    // Spawns 100 world units above the top edge at a random x between the side
                    // edges, then pushes it down with a random force of 500 to 1000.
                    asteroid = (GameObject)Instantiate(asteroidPrefab, new Vector3(screenRandom, screenTop + 100, 0), Quaternion.identity);
                    asteroid.transform.parent = this.gameObject.transform;
                    asteroids.Add(asteroid);

                    float forceMultiplier = UnityEngine.Random.Range(500.0f, 1000.0f);
                    asteroid.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -forceMultiplier));

                    spawnTimer = spawnIntervalAsteroids;
                }
                else if (showerType == ShowerType.Cows)
                {
                    asteroid = (GameObject)Instantiate(cowAsteroidprefab, new Vector3(screenRandom, screenTop + 100, 0), Quaternion.identity);
                    asteroid.transform.parent = this.gameObject.transform;
                    // The fixed downward push of 2000 goes to the child body named cow_body_blue,
                    // not to the root object.
                    asteroid.transform.Find("cow_body_blue").gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -2000));
                    asteroids.Add(asteroid);
                    cowsSpawned++;

                    spawnTimer = spawnIntervalCows;
                    // Gives bursts of 15 cows spaced 0.1 s apart followed by a 5 s pause: the
                    // fifteenth spawn sets the timer to 5 and restarts the count.
                    if (cowsSpawned >= 15)
                    {
                        spawnTimer = 5;
                        cowsSpawned = 0;
                    }
                }
                else if (showerType == ShowerType.Mines)
                {
                 
                    asteroid = (GameObject)Instantiate(mineAsteroidPrefab, new Vector3(screenRandom, screenTop + 100, 0), Quaternion.identity);
                    asteroid.transform.parent = this.gameObject.transform;
                    asteroids.Add(asteroid);

                    float forceMultiplier = UnityEngine.Random.Range(500.0f, 1000.0f);
                    float torqueRandom = UnityEngine.Random.Range(-60000.0f,60000.0f);
                    asteroid.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -forceMultiplier));
                    // Random spin in either direction, up to 60000 in magnitude.
                    asteroid.GetComponent<Rigidbody2D>().AddTorque(torqueRandom);

                    // Mines reuse the 0.5 s asteroid interval here; spawnIntervalMines only primes
                    // the first delay in Invoke.
                    spawnTimer = spawnIntervalAsteroids;
                }
                // Bumps the shared asteroidsFallen counter once per spawn, only when that feature
                // is enabled.
                if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
                {
                    SingletonBase<GameManager>.Instance.EveryplayManager.metadata.asteroidsFallen++;
                }


                
                
                    if (isMultiplayer)
                    {

                        asteroid.AddComponent<SyncTransform>();
                        asteroid.AddComponent<NetworkIdentity>();

                        // The registration key is built from the text Asteroid plus the enum name,
                        // so each shower type has its own key.
                        ClientScene.RegisterPrefab(asteroid, NetworkHash128.Parse("Asteroid" + showerType));
                        NetworkServer.Spawn(asteroid);
                    }


			// One object is added per spawn, so the count meets 30 exactly, drops to 25 after the
			// trim, and the trim repeats every fifth spawn after that.
			if(asteroids.Count == maxAsteroidsOnScreen)
			{
				// Going down from index 4, RemoveAt removes the first five, the oldest.
				for(int i = 4; i >= 0; i--)
				{
                    // In multiplayer the objects were network-spawned above, so they are removed
                    // through the server rather than by a local Destroy.
                    if (isMultiplayer)
                    {
                        NetworkServer.Destroy(asteroids[i]);
                    }
                    else
                    {
					    Destroy(asteroids[i]);
                    }
					asteroids.RemoveAt(i);
				}
			}
			
		}

    }

    public void Invoke()
    {
        // Integer Range excludes 100, giving 0 to 99: only 1 picks cows (1 in 100), 2 to 30 pick
        // mines (29 in 100), and 0 or 31 to 99 pick asteroids (70 in 100).
        int num = UnityEngine.Random.Range(0,100);
            
        if(num == 1)
        {
                
            showerType = ShowerType.Cows;
            spawnTimer = spawnIntervalCows;
            cowsSpawned = 0;
            
            if (SingletonBase<ResourceManagerMono>.Instance.IsEveryplayEnabled())
            {
                SingletonBase<GameManager>.Instance.EveryplayManager.metadata.cowMeteors = true;
            }
        }
        else if (num > 1 && num <=30)
        {
            showerType = ShowerType.Mines;
            spawnTimer = spawnIntervalMines;
            cowsSpawned = 0;
        }
        else
        {
            showerType = ShowerType.Asteroids;
            spawnTimer = spawnIntervalAsteroids;
                
        }

        // Spawning begins on the next Update; the first object appears once the primed interval
        // has elapsed.
        active = true;
    }

    /// <summary>
    /// fastRetract is ignored; retracting only stops new spawns and leaves existing objects in the
    /// scene.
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
    /// Destroys every tracked object through the same local or server path Update uses, then
    /// empties the list so the trim count starts from zero.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject asteroid in asteroids)
        {
            if (isMultiplayer)
            {
                NetworkServer.Destroy(asteroid);
            }
            else
            {
                Destroy(asteroid);
            }
        }

        asteroids.Clear();
        active = false;
    }

    /// <summary>
    /// Filters nothing: the positions come back exactly as passed in.
    /// </summary>
    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        return positions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.Asteroids;
    }
}
