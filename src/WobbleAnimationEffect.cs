/*
 * Provides an endless coroutine that rocks the object about z along a curve; a caller must run it
 * with StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WobbleAnimationEffect : MonoBehaviour {
	public AnimationCurve rotationEasing;
	public float minRotation = -10.0f;
	public float maxRotation = 10.0f;
	public float rotationSpeed = 0.15f;
	
	void Start(){
		
	}
	
	public IEnumerator GetWobbleAnimation() {
		return WobbleAnimationRoutine();
	}

	IEnumerator WobbleAnimationRoutine() {
		Transform wobbleTransform = GetComponent<Transform>();
		while(true) {
			// Curve value 0 maps to minRotation and 1 to maxRotation, so with defaults 0.5 gives 0
			// degrees; the whole rotation is replaced each frame.
			float wobbleAmount = rotationEasing.Evaluate(Time.time * rotationSpeed) * (maxRotation - minRotation) + minRotation;
		    wobbleTransform.rotation = Quaternion.Euler(new Vector3(0, 0, wobbleAmount));
			yield return new WaitForEndOfFrame();
		}	
	}
}
