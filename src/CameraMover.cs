/*
 * Slides the camera vertically between its in-level height and a parking height above the level,
 * starting parked unless hiddenAtStart is off. Both heights are computed once in Awake from the
 * level height and the ortho size from CameraResizer, and hideCamera and showCamera each start a
 * 0.3-second linear move to one of them.
 */
using UnityEngine;
using System.Collections;

public class CameraMover : MonoBehaviour {
	
	private Camera _camera;
	
	public float cameraOffMenuHeight;
	public bool hiddenAtStart = true;
	public float originalCameraHeight;
	
	void Awake() {
		_camera = GetComponent<Camera>();
		
		// Puts the top edge of the view at half the level height; e.g. level 1000 with ortho 300
		// gives 200, and the off-menu height below gives (500 + 300) * 2 = 1600.
		originalCameraHeight = Utils.GlobalConstants.LevelHeightInPixels / 2f - _camera.GetComponent<CameraResizer>().TargetOrthoHeight();
		//this is just a conviniency value, units off screen above the top of level
		cameraOffMenuHeight = (Utils.GlobalConstants.LevelHeightInPixels / 2f + _camera.GetComponent<CameraResizer>().TargetOrthoHeight()) * 2;
		
		if (hiddenAtStart)
			transform.position = new Vector3(transform.position.x, cameraOffMenuHeight, transform.position.z);
	}
	
	public void hideCamera() {
		StartCoroutine(moveCamera(cameraOffMenuHeight));
	}
	
	public void showCamera() {
		StartCoroutine(moveCamera(originalCameraHeight));
	}
	
	IEnumerator moveCamera(float cameraTargetPosition) {
		float timeSum = 0f;
		float cameraMoveTime = 0.3f; //sec
		bool moveDone = false;
		
		float cameraStartPosition = transform.position.y;
		
		while (!moveDone) {
			timeSum += Time.deltaTime;
			
			// Interpolates linearly from the start height, then snaps exactly onto the target once
			// 0.3 s have passed so the move never ends short.
			if (timeSum >= cameraMoveTime) {
				transform.position = new Vector3(
						transform.position.x,
						cameraTargetPosition,
						transform.position.z);
				moveDone = true;
			}
			else {
				float lerpValue = cameraStartPosition + timeSum / cameraMoveTime * (cameraTargetPosition - cameraStartPosition);
				
				transform.position = new Vector3(
					transform.position.x,
					lerpValue,
					transform.position.z);
			}
			
			yield return null;
		}
	}

}
