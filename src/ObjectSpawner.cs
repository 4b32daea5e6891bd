/*
 * Creates one scene object chosen by itemToSpawn and loaded from Resources under SceneObjects,
 * either in Awake when spawnAtAwake is set or each time SpawnOnce is called. The copy is placed at
 * the spawner's position and parented to it. Nothing is created on a client connected to a remote
 * server. Offline play and the server both instantiate, and the server then registers and
 * network-spawns the copy so clients receive it.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour {

    public enum Spawnable
    {
        Ufo,
        EvilUfo,
        PumpkinSpider,
        RobotBomb,
        EvilUfoLessMovement,
        UfoLift,
        EvilUfoHC,
        UfoLiftLarge,
        Shark
    }

    public Spawnable itemToSpawn;

    private Transform _transform;
    public bool spawnAtAwake = true;

    void Awake()
    {
        _transform = transform;
        if (spawnAtAwake)
            SpawnObject();
    }

    public void SpawnOnce()
    {
        SpawnObject();
    }

    void SpawnObject()
    {
        GameObject prefab = null;
        // Ufo uses this initial path, as does any value without a case.
        string prefabName = "SceneObjects/Ufo";
        switch (itemToSpawn)
        {
            case Spawnable.Ufo:
                break;
            case Spawnable.EvilUfo:
                prefabName = "SceneObjects/EvilUfo";
                break;
            case Spawnable.PumpkinSpider:
                prefabName = "SceneObjects/PumpkinSpider";
                break;
            case Spawnable.RobotBomb:
                prefabName = "SceneObjects/RobotBomb";
                break;
            case Spawnable.EvilUfoLessMovement:
                prefabName = "SceneObjects/EvilUfo_lessMovement";
                break;
            case Spawnable.UfoLift:
                prefabName = "SceneObjects/Ufo_Lift";
                break;
            case Spawnable.EvilUfoHC:
                prefabName = "SceneObjects/EvilUfo_hc";
                break;
            case Spawnable.UfoLiftLarge:
                prefabName = "SceneObjects/Ufo_Lift_Large";
                break;
            case Spawnable.Shark:
                prefabName = "SceneObjects/Shark";
                break;
        }

        prefab = Resources.Load<GameObject>(prefabName);

        // A missing resource leaves prefab null, and nothing is spawned.
        if (prefab != null)
        {
            // True when no client is running, or when this process is also the server.
            if (!UnityEngine.Networking.NetworkClient.active || UnityEngine.Networking.NetworkServer.active)
            {
                GameObject ufo = (GameObject)Instantiate(prefab, _transform.position, Quaternion.identity);
                ufo.transform.parent = _transform;

                if (UnityEngine.Networking.NetworkServer.active)
                {
                    // Every kind is registered under the same asset id parsed from "Ufo",
                    // whichever prefab was loaded.
                    UnityEngine.Networking.ClientScene.RegisterPrefab(ufo, UnityEngine.Networking.NetworkHash128.Parse("Ufo"));
                    UnityEngine.Networking.NetworkServer.Spawn(ufo);
                }
            }
        }
    }
}
