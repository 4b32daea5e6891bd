/*
 * Animates text scale and horizontal position from curves over the time since enable, using the
 * alternative scale curve in multiplayer. While enabled, it listens for game state changes. On
 * RoundStarted it restores its position, zeroes its scale and deactivates itself, and OnDisable
 * then unsubscribes.
 */
using UnityEngine;
using Utils;

public partial class ZoomInText : MonoBehaviour
{
    public AnimationCurve scaleEasing;
    public AnimationCurve scaleEasingAlternative;
    public AnimationCurve horizontalOffset;
    public float horizontalSpeed;
    public float maxOffset;
    private float timePassed;
    private Transform _transform;
    private Vector3 origPos;
    private bool easingCompleted;
    private AnimationCurve _selectedScaleEasing;

    public float scaleSpeed = 0.2f;

    void Awake() {
        _transform = GetComponent<Transform>();
        origPos = _transform.position;
    }

    void Start() {

    }

    void Update() {
        timePassed += Time.deltaTime;

        // Curve time is elapsed seconds times scaleSpeed; with 0.2, curve time 1 is reached after
        // 5 seconds.
        float sc = _selectedScaleEasing.Evaluate(timePassed * scaleSpeed);
        _transform.localScale = new Vector3(sc, sc, 1);

        float ho = horizontalOffset.Evaluate(timePassed * horizontalSpeed) * maxOffset;
        // The curve value times maxOffset becomes the world x position directly, not an offset
        // from origPos.
        _transform.position = new Vector3(ho,
                                            _transform.position.y,
                                            _transform.position.z);
    }

    void OnEnable() {
        BaseScene.GameStateChanged += DisableText;

        this.timePassed = 0;
        _selectedScaleEasing = scaleEasing;
        if (SingletonBase<GameManager>.Instance.selectedGameMode == GameMode.Multiplayer) {
            _selectedScaleEasing = scaleEasingAlternative;
        }
    }

    void OnDisable() {
        BaseScene.GameStateChanged -= DisableText;
    }

    private void DisableText(GameStateEvent gameState) {
        if (gameState == GameStateEvent.RoundStarted) {
            _transform.position = origPos;
            _transform.localScale = new Vector3(0, 0, 0);
            this.gameObject.SetActive(false);
        }
    }
}
