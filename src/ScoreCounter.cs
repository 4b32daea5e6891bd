/*
 * Drives a football pitch's goal lights, goal counting and ball respawn. Start shows the score GUI
 * only when a score already exists, outside demo mode and outside both football modes. It then
 * finds the FootballScene and, on a pure client, starts looking for the networked ball.
 * ScoreForPlayer lights a goal and counts it where this instance is authoritative; RespawnBall
 * hides the ball and Invoke brings it back later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Utils;
using CoroutineUtils = Utils.CoroutineUtils;

public class ScoreCounter : MonoBehaviour {

    public GameObject ball;
    public GameObject gui;
    public GameObject redGoal;
    public GameObject ballSpawn;
    public GameObject ballHiddenPosition;
    public GameObject blueGoalLights;
    public GameObject redGoalLights;
    public float ballRespawnTime;
    public bool ballSpawned;

    private FootballScene sceneScript;


    void Start()
    {
        if ((SingletonBase<GameManager>.Instance.footballScore1 > 0 || SingletonBase<GameManager>.Instance.footballScore2 > 0) && !SingletonBase<MatchSettings>.Instance.demoMode)
        {
            if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Multiplayer ||
                SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode != GameManager.MultiplayerMode.Football)
            {
                if (SingletonBase<MatchSettings>.Instance.gameMode != GameMode.Football)
                {
                    gui.SetActive(true);
                }
            }
        }

        // The scene object must carry a FootballScene, since ScoreForPlayer reports goals to it.
        sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<FootballScene>();
        if (NetworkClient.active && !NetworkServer.active)
        {
            StartCoroutine(WaitForClientBall());
        }
        ballSpawned = true;
    }

    /// <summary>
    /// Every 0.3 s of unscaled time, adopts any object tagged Football as the ball and parents it
    /// here. The loop never ends, so a ball that appears later is also picked up.
    /// </summary>
    IEnumerator WaitForClientBall()
    {
        if (NetworkServer.active)
            yield break;
        while (true)
        {
            var multiplayerBall = GameObject.FindGameObjectWithTag("Football");
            if (multiplayerBall != null)
            {
                ball = multiplayerBall;
                multiplayerBall.transform.parent = transform;
            }
            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
        }
    }

    /// <summary>
    /// Lights the goal the ball went into for ballRespawnTime. Offline or on the server it also
    /// counts the goal and hands it to the scene; a pure client gets its count with the server's
    /// goal call.
    /// </summary>
    public void ScoreForPlayer(int player)
    {
        if (player == 1)
        {
            // Player 1's goal lights the red lights, and any other value lights the blue ones.
            redGoalLights.SetActive(true);
            Invoke("HideRedGoalLights", ballRespawnTime);
        }
        else
        {
            blueGoalLights.SetActive(true);
            Invoke("HideBlueGoalLights", ballRespawnTime);
        }

        if (!NetworkClient.active || NetworkServer.active)
        {
            if (player == 1)
                SingletonBase<GameManager>.Instance.footballScore1++;
            else
                SingletonBase<GameManager>.Instance.footballScore2++;
            sceneScript.GoalScored(player);
        }
    }

    /// <summary>
    /// Takes the ball off the pitch and puts it back on its spawn point, at rest, after
    /// ballRespawnTime.
    /// </summary>
    public void RespawnBall()
    {
        ballSpawned = false;
        ball.SetActive(false);
        Invoke("SpawnBall", ballRespawnTime);
    }

    /// <summary>
    /// Clears linear and angular velocity so the ball starts at rest instead of keeping its old
    /// momentum.
    /// </summary>
    private void SpawnBall()
    {
        ball.transform.position = ballSpawn.transform.position;
        Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
        body.velocity = Vector2.zero;
        body.angularVelocity = 0f;
        ball.SetActive(true);
        ballSpawned = true;
    }

    public void HideBlueGoalLights()
    {
        blueGoalLights.SetActive(false);
    }

    public void HideRedGoalLights()
    {
        redGoalLights.SetActive(false);
    }
}
