using UnityEngine;

/// <summary>
/// Out-of-bounds trigger: the ball goes back on its spawn point, a car (by its body) respawns.
/// </summary>
public class FootballOB : MonoBehaviour
{
    public ScoreCounter game;
    private FootballScene sceneScript;

    private void Awake()
    {
        sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<FootballScene>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == game.ball)
            sceneScript.BallOutOfBounds();
        else if (other.CompareTag("Body"))
            sceneScript.CarOutOfBounds(other.transform.parent);
    }

}
