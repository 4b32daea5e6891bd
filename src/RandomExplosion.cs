/*
 * Once enabled, waits three seconds and then rolls once a second. On a 10% roll it hides every
 * object in _disabled and shows the explosion object, which ends the loop.
 */
using UnityEngine;
using System.Collections;

public class RandomExplosion : MonoBehaviour {

	[SerializeField]
	private GameObject[] _disabled;
	[SerializeField]
	private GameObject _explosion;

	private void OnEnable()
	{
		StartCoroutine(ticktock());
	}

	IEnumerator ticktock()
	{
		yield return new WaitForSeconds(3);

		bool exploded = false;
		while (!exploded)
		{
			yield return new WaitForSeconds(1);
			// The integer Random.Range(0,100) returns 0 to 99, so only 0 to 9 pass, which is 10 of
			// 100 values.
			if(Random.Range(0,100) < 10 && !exploded)
			{
				exploded = true;
				foreach (GameObject disabled in _disabled)
				{
					disabled.SetActive(false);
				}
				_explosion.SetActive(true);
			}
		}
	}
}
