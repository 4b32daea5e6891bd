/*
 * Drives a camera that feeds a background screen and can replay the last stretch of play on it. On
 * every second rendered frame, OnPreRender either records or plays back. Recording moves a second
 * camera so that the screen quad lands in the next cell of a 15 by 20 grid inside a render
 * texture, which is shown on a quad placed far below the scene. Playback turns this camera round
 * and steps it across that quad's cells. FollowTransform and ViewWholeScene set where the live
 * screen looks and end any playback, which also resets the recording.
 */
using UnityEngine;

public partial class BgScreen : MonoBehaviour {
    public Camera screenCamera;
    public Camera recordCamera;
    public Transform bgScreenQuad;

    public float closeUpCameraSize;
    public float farAwayCameraSize;
    public float replayCameraSize;

    public RenderTexture bufferRtx1;
    public RenderTexture bufferRtx2;
    public RenderTexture recordTexture;

    private Transform _cameraTransform;
    private Transform _recordCameraTransform;
    private Transform _transformToFollow;
    private bool _following = false;
    private bool _playback = false;
    private int _playbackHead = 0;
    private int _recordedFramesPlayed = 0;
    private int _bgScreenWidth = 94;
    private int _bgScreenHeight = 49;
    private int _recordingWidth = 15;
    private int _recordingHeight = 20;
    private bool _recordingAlreadyViewed = false;
    private int _recordingHead = 0;
    private bool _recordingFull = false;
    private int _recordedFrameCount = 0;

    private bool _previousFrameSkipped = false;

    private GameObject _recordQuad;
    private Vector3 _recordQuadPos;
    private Vector3 _recordQuadLowerRight;
    public Material recordScreenMaterial;
    private Material _recordQuadMaterial;
    private Texture2D _recordQuadTexture2D;

    private GameObject _canvas;

    void Awake() {
        // Needs a Canvas somewhere under this object's parent; the canvas stays hidden until the
        // first playback.
        _canvas = transform.parent.GetComponentInChildren<Canvas>().gameObject;
        _canvas.SetActive(false);
        _cameraTransform = transform;

        _recordQuadPos = new Vector3(0, -2000, 0);

        // These are integer halves: 15 / 2 is 7 and 20 / 2 is 10, so the corner is (658, -2490).
        _recordQuadLowerRight = new Vector3(_recordQuadPos.x + (_recordingWidth / 2 * _bgScreenWidth), _recordQuadPos.y - (_recordingHeight / 2 * _bgScreenHeight), 0);

        _recordQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
        // Gives one 94 by 49 cell per recorded frame, for 1410 by 980 units in all, turned 180
        // degrees about Y to face the playback camera.
        _recordQuad.transform.localScale = new Vector3(_bgScreenWidth * _recordingWidth, _bgScreenHeight * _recordingHeight, 1f);
        _recordQuad.transform.position = _recordQuadPos;
        _recordQuad.transform.eulerAngles = new Vector3(0, 180, 0);
        _recordQuad.GetComponent<Renderer>().sharedMaterial = recordScreenMaterial;

        // sharedMaterial is the material asset itself, so setting its texture affects every
        // renderer that uses recordScreenMaterial.
        _recordQuadMaterial = _recordQuad.GetComponent<Renderer>().sharedMaterial;
        _recordQuadMaterial.SetTexture("_MainTex", recordTexture);

        recordCamera.targetTexture = recordTexture;
        _recordCameraTransform = recordCamera.transform;
    }

    void Start() { ViewWholeScene(); }

    void OnPreRender() {
        if (Time.timeScale == 0) {
            return;
        }

        if (_following) {
            // A destroyed target compares equal to null, so following ends and the view resets.
            if (_transformToFollow == null) {
                _following = false;
                ViewWholeScene();
            } else {
                _cameraTransform.position = new Vector3(_transformToFollow.position.x, _transformToFollow.position.y, _cameraTransform.position.z);
            }
        }

        if (_playback) {
            // _previousFrameSkipped alternates on each rendered frame, so playback and recording
            // each act on every second frame. At 60 fps that is 30 cells per second, and a full
            // 300-cell grid covers 10 seconds.
            if (_previousFrameSkipped) {
                PlayRecordedFrame();
                _previousFrameSkipped = false;
            } else {
                _previousFrameSkipped = true;
            }
        } else {
            if (_previousFrameSkipped) {
                // Do record
                screenCamera.targetTexture = bufferRtx1;
                RecordFrame();
                _previousFrameSkipped = false;
            } else {
                // On the non-recording frame, the screen renders into the second buffer.
                screenCamera.targetTexture = bufferRtx2;
                _previousFrameSkipped = true;
            }
        }
    }

    public void FollowTransform(Transform t) {
        _transformToFollow = t;
        screenCamera.orthographicSize = closeUpCameraSize;
        _following = true;
        StopPlayback();
    }

    public void ViewWholeScene() {
        screenCamera.orthographicSize = farAwayCameraSize;
        _cameraTransform.position = new Vector3(0, 0, _cameraTransform.position.z);
        _following = false;
        StopPlayback();
    }

    /// <summary>
    /// Turns the camera back toward the record quad from z = 10. Before the grid has wrapped,
    /// playback starts at cell 0; after that, it starts one cell past the write head, with 300
    /// wrapping to 0.
    /// </summary>
    public void StartPlayback() {
        if (!_canvas.activeSelf) {
            _canvas.SetActive(true);
        }
        _playback = true;
        _recordedFramesPlayed = 0;
        _recordingAlreadyViewed = true;
        _following = false;
        _cameraTransform.eulerAngles = new Vector3(0, 180, 0);
        _cameraTransform.position = new Vector3(_cameraTransform.position.x, _cameraTransform.position.y, 10);
        screenCamera.targetTexture = bufferRtx1;
        if (!_recordingFull) {
            _playbackHead = 0;
        } else {
            _playbackHead = _recordingHead + 1;
            if (_playbackHead >= _recordingWidth * _recordingHeight) {
                _playbackHead = 0;
            }
        }
        screenCamera.orthographicSize = replayCameraSize;
    }

    /// <summary>
    /// Returns true until playback starts; StopPlayback makes it true again.
    /// </summary>
    public bool CanShowRecording() {
        if (!_recordingAlreadyViewed) {
            return true;
        } else {
            return false;
        }
    }

    public float GetRecordingDuration() {
        // Both operands are integers: with the 60 fallback, 299 recorded frames divided by 30 give
        // 9, returned as 9.0.
        int frameRate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
        return _recordedFrameCount / (frameRate / 2); // frames / (frames per second)
    }

    private void StopPlayback() {
        // Resets only when leaving playback, so calling ViewWholeScene or FollowTransform while
        // recording keeps the buffer. After a replay, recording starts again from an empty grid.
        if (_playback) {
            Debug.Log("Stopping playback");
            _playback = false;
            _recordedFrameCount = 0;
            _recordingHead = 0;
            _recordingFull = false;
            _recordingAlreadyViewed = false;
            _cameraTransform.eulerAngles = new Vector3(0, 0, 0);
            _cameraTransform.position = new Vector3(_cameraTransform.position.x, _cameraTransform.position.y, -10);
        }
    }

    private void PlayRecordedFrame() {
        // Cells are numbered row by row: cell 16 is column 1, row 1, so the camera moves to (658 -
        // 94, -2490 + 49 + 24), which is (564, -2417).
        int frameX = _playbackHead % _recordingWidth;
        int frameY = _playbackHead / _recordingWidth;
        float posX = _recordQuadLowerRight.x - frameX * _bgScreenWidth;
        float posY = _recordQuadLowerRight.y + frameY * _bgScreenHeight + _bgScreenHeight / 2;
        _cameraTransform.position = new Vector3(posX, posY, _cameraTransform.position.z);
        _playbackHead = _playbackHead + 1;

        _recordedFramesPlayed = _recordedFramesPlayed + 1;

        if (_playbackHead >= _recordingWidth * _recordingHeight) {
            _playbackHead = 0;
        }

        // Stops after as many cells as were recorded, at most 300, and returns to the whole-scene
        // view.
        if (_recordedFramesPlayed >= _recordedFrameCount) {
            ViewWholeScene();
        }
    }

    private void RecordFrame() {
        int frameX = _recordingHead % _recordingWidth;
        int frameY = _recordingHead / _recordingWidth;

        SetRecordCameraPosition(frameX, frameY);

        _recordingHead = _recordingHead + 1;
        // Reaching cell 300 wraps back to 0 and marks the grid full; after that, the frame count
        // stays capped at 300.
        if (_recordingHead >= _recordingWidth * _recordingHeight) {
            _recordingHead = 0;
            _recordingFull = true;
        }
        if (_recordedFrameCount < (_recordingWidth * _recordingHeight)) {
            _recordedFrameCount = _recordedFrameCount + 1;
        }
    }

    private void SetRecordCameraPosition(int frameX, int frameY) {
        // Offsets the record camera from the screen quad by half its pixel size minus the cell
        // position. For cell (0, 0), x is quad.x + width / 2 - 47.
        float posX = bgScreenQuad.position.x + (recordCamera.pixelRect.width / 2) - (frameX * _bgScreenWidth) - _bgScreenWidth / 2;
        float posY = bgScreenQuad.position.y + (recordCamera.pixelRect.height / 2) - (frameY * _bgScreenHeight) - _bgScreenHeight / 2;
        _recordCameraTransform.position = new Vector3(posX, posY, _recordCameraTransform.position.z);
    }
}
