/*
 * Destroys its GameObject after one frame plus the length of the current state on animator layer
 * 0, shifted by delay.
 */
using System.Collections;
using UnityEngine;

public class AnimatorDestructor : MonoBehaviour {

	[SerializeField]
	float delay = -0.1f;

	private IEnumerator Start()
	{
		yield return null;
		Destroy(gameObject, GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length + delay);
	}
}
