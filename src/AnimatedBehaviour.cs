/*
 * On start, swaps in the red animator override controller when the object is mirrored by a
 * negative x scale.
 */
using UnityEngine;

public class AnimatedBehaviour : MonoBehaviour
{
	private void Start()
	{
		if (base.transform.localScale.x < 0f)
		{
			base.GetComponent<Animator>().runtimeAnimatorController = this.redController;
		}
	}
	
	public AnimatorOverrideController redController;
}
