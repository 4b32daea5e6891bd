using UnityEngine;

public class CameraResizer : MonoBehaviour {
    float editorAspectRatio;

    void Start () {
        ResizeCamera();
    }
	
	void Update () {
	}

    /// <summary>
    /// Scales the ortho size so the level width fits the screen width, then caps it by level height
    /// and, on extra wide screens, raises it to a floor.
    /// </summary>
    public float TargetOrthoHeight()
    {
        Camera camera = GetComponent<Camera>();
        float editorWidth = Utils.GlobalConstants.LevelWidthInPixels / 2f; // How the original ortho size applies to screen width
        float shownWidth = Screen.width / (float)Screen.height;                // How the current screen dimensions effect ortho size                                                  
        float actualWidth = camera.orthographicSize * shownWidth;           // Same as Camera.orthographicSize combined with Screen.width/Screen.height
        // Reduces to editorWidth / aspect. Example: a level width of 1080 gives editorWidth 540;
        // on a 9:16 screen aspect is 0.5625, so targetOrtho is 960.
        float targetOrtho = camera.orthographicSize / (actualWidth / editorWidth);
        //First ortho size is how the editor is currently sizing the camera to perceive the scene.
        //Dividing by the actualWidth gives us the ratio we need to multiple by because the game 
        //is always befining distorted by the current phone's size
        //editorWidth/actualWidth Ref. http://wiki.unity3d.com/index.php?title=FixedAspectRatio

        // Using debug launch profiles can cause the effects of the camera orthographic scale
        // to be greater than 1. This can happen if we're launching with a very large screen resolution
        // > 1920. We can automatically compensate for this by limiting the maximum orthographic scale.
        if (targetOrtho * 2 > Utils.GlobalConstants.LevelHeightInPixels) {
            targetOrtho = Utils.GlobalConstants.LevelHeightInPixels / 2f;
        }

        if (SingletonBase<GameManager>.Instance.IsExtraWideScreen()) {
            // We need to limit the max height here to avoid weird borders on
            // extremely wide screens. In those devices the sides would be cut off too much.
            float maxHeight = 127.650299263f;
            // This floor is applied after the height cap and can exceed it.
            if (targetOrtho < maxHeight) {
                targetOrtho = maxHeight;
            }
        }

        return targetOrtho;
    }

    void ResizeCamera() {
        Camera camera = GetComponent<Camera>();

        camera.orthographicSize = TargetOrthoHeight();
    }
}
