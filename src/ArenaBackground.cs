/*
 * Animates a crowd and bursts of camera flashes behind the arena. Static BaseScene events drive
 * it: a score starts a four-second cheer, during which Update places one pooled flash per frame at
 * a random stand point, and game-state changes set the crowd's animation speed. Update also
 * deactivates each flash whose animator has left its flash state.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class ArenaBackground : MonoBehaviour {
    [SerializeField]
    private ArenaBackgroundID _arenaBackgroundID;
    public ArenaBackgroundID ArenaBackgroundID { get { return _arenaBackgroundID; } }

    public GameObject cameraFlash;
    public GameObject crowd;
    public GameObject screenPlaceHolder;

    private Animator crowdAnimator;
    private SpriteRenderer crowdRenderer;

    private List<Animator> flashes;
    private DynamicGameObjectPool flashPool;

    private bool flashCameras = false;

    private float cheerTimer;
    private float cheerDuration = 4f;

    private void Awake() {
        crowdAnimator = crowd.GetComponent<Animator>();
        crowdRenderer = crowd.GetComponent<SpriteRenderer>();

        flashes = new List<Animator>(15);
        // Pool of the flash prefab, parented to this object. The flashes list tracks the flashes
        // currently shown, so Update can retire them.
        flashPool = new DynamicGameObjectPool(cameraFlash, 15, 5, transform);

        centerPositions = new Vector2[]{
             new Vector2(25, 130),   new Vector2(120, 130),  new Vector2(227, 130),  new Vector2(340, 130),  new Vector2(435, 130),
             new Vector2(25, 205),   new Vector2(120, 195),  new Vector2(227, 190),  new Vector2(340, 195),  new Vector2(435, 205),
             new Vector2(25, 60),    new Vector2(120, 60),   new Vector2(227, 60),   new Vector2(340, 60),   new Vector2(435, 60),
        };

        // Shifts every point by (-227, -153.5) so the points sit around the origin; for example,
        // (227, 130) becomes (0, -23.5).
        for (int i = 0; i < centerPositions.Length; i++) {
            centerPositions[i].x -= 227;
            centerPositions[i].y -= 153.5f;
        }
    }

    private void Start() {
        crowdAnimator.speed = 2f;
    }

    private Vector2[] centerPositions;
    private void Update() {
        if (flashes.Count > 0) {
            // Walks backwards so that RemoveAt does not skip the element after a removed one.
            for (int i = flashes.Count - 1; i >= 0; i--) {
                if (!flashes[i].GetCurrentAnimatorStateInfo(0).IsName("CameraFlash")) {
                    flashes[i].gameObject.SetActive(false);
                    flashes.RemoveAt(i);
                }
            }
        }

        if (cheerTimer > 0) {
            // Dividing by timeScale keeps the cheer length in real seconds: at timeScale 0.5, a
            // frame of 0.01 scaled seconds subtracts 0.02.
            cheerTimer -= Time.deltaTime / Time.timeScale;

            Vector3 centerPos = centerPositions[Random.Range(0, centerPositions.Length)];
            // Integer Random.Range excludes its maximum, so the offset runs from -20 to 20 in x
            // and from -15 to 15 in y, and it is applied as a world position.
            Vector3 newPos = centerPos + new Vector3(Random.Range(-20,21), Random.Range(-15,16));

            GameObject flash = flashPool.AcquireObject();
            Transform t = flash.transform;
            t.position = newPos;
            t.localScale = Vector3.zero;

            flashes.Add(flash.GetComponent<Animator>());
        }
    }

    // Set up the crowd to be cheering during the end of rounds etc
    private void OnEnable() {
        // The events are static, so OnDisable must remove these handlers, or the events would keep
        // calling this component after it is disabled.
        BaseScene.GameStateChanged += GameStateChanged;
        BaseScene.PlayerScored += PlayerScored;
    }

    private void OnDisable() {
        BaseScene.GameStateChanged -= GameStateChanged;
        BaseScene.PlayerScored -= PlayerScored;
    }

    public Vector3 GetScreenPosition() {
        return screenPlaceHolder.transform.position;
    }


    private void PlayerScored(int player, int score, bool playerWon) {
        cheerTimer = cheerDuration;
    }

    private void SetCrowdAlpha(float newAlpha) {
        Color col = crowdRenderer.color;
        col.a = newAlpha;
        crowdRenderer.color = col;
    }

    private void GameStateChanged(GameStateEvent gameStateEvent) {
        switch (gameStateEvent) {
            // A new round stops any cheer. A round end raises the crowd speed to 10 until the next
            // round or game starts.
            case GameStateEvent.RoundStarted:
                cheerTimer = 0;
                crowdAnimator.speed = 2f;
                break;
            case GameStateEvent.RoundEnded:
                crowdAnimator.speed = 10f;
                break;
            case GameStateEvent.GameStarted:
                crowdAnimator.speed = 2f;
                break;
            case GameStateEvent.GameEnded:
                break;
        }
    }
}
