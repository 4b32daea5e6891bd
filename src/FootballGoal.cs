/*
 * Goal trigger that scores for scoringPlayer when the counter's ball enters, then kills the other
 * player's helmet. It acts only offline or on the server, and it finds the scene manager by name
 * to reach its cars.
 */
using UnityEngine;
using UnityEngine.Networking;

public class FootballGoal : MonoBehaviour
{
    public ScoreCounter game;
    public int scoringPlayer = 1;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!NetworkClient.active || NetworkServer.active)
        {
            if (other.gameObject == game.ball)
            {
                game.ScoreForPlayer(scoringPlayer);

                // Maps 1 to 2 and any other value to 1.
                int otherPlayer = (scoringPlayer == 1) ? 2 : 1;

                BaseScene sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
                foreach (var car in sceneManager.cars)
                {
                    if (car.GetPlayer() == otherPlayer)
                    {
                        car.Helmet.GetComponent<HelmetBehavior>().KillPlayer();
                    }
                }
            }
        }
    }

}
