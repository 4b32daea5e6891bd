using UnityEngine;

/// <summary>
/// Out-of-bounds trigger. It currently does nothing.
/// </summary>
public class FootballOB : MonoBehaviour
{
    public ScoreCounter game;
    private FootballScene sceneScript;

    private void Awake()
    {
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
    }

}
