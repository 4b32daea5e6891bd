/*
 * Turns the current mission's alternative car pool and custom spawn interval on for ten seconds;
 * Start and OnDisable switch them off, and without a mission nothing changes.
 */
using UnityEngine;

public class MinionSpawner : MonoBehaviour
{
    private float _timer = 0f;
    private bool spawning = false;

    private float timeToSpawnMinions = 10f;
    
    void Start()
    {
        SpawnMinions(false);

    }

    void OnDisable()
    {
        SpawnMinions(false);
    }

    public void SpawnMinions(bool toggle)
    {
        
        if (MissionManager.Instance.Mission != null)
        {
            MissionManager.Instance.Mission.UseAlternativeCarPool = toggle;
            MissionManager.Instance.Mission.UseCustomSpawnInterval = toggle;

            // Each call restarts the ten-second countdown; Update switches spawning off once it
            // reaches zero.
            _timer = timeToSpawnMinions;
            
            spawning = toggle;
        }
    }

    void Update()
    {
        if (_timer <= 0f && spawning)
            SpawnMinions(false);
        
        _timer -= Time.deltaTime;
    }
}
