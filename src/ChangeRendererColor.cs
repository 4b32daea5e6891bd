/*
 * For a horizontally mirrored object (negative x scale), swaps the red and blue channels of its
 * particle start color once at Start.
 */
using UnityEngine;

public class ChangeRendererColor : MonoBehaviour {
	
	void Start () {
		if (transform.localScale.x < 0) {
			ParticleSystem pS = GetComponent<ParticleSystem>();
			Color c = pS.startColor;
			float tmp = c.b;
			c.b = c.r;
			c.r = tmp;
			pS.startColor = c;
		}
	}
}
