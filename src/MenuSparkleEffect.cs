/*
 * Spawns pooled sparkles at random spots around a UI rect at a jittered interval. The wait uses
 * unscaled time, so sparkling continues while the game is paused. Each OnEnable starts a new
 * endless loop with its own pool.
 */
using System.Collections;
using System.Collections.Generic;
using Utils;
using UnityEngine;

public class MenuSparkleEffect : MonoBehaviour
{
	public GameObject sparklePrefab;
	public RectTransform parent;
	public float sparkleIntervalSeconds;
	public float randomizeIntervalSeconds;
	public float horizontalOffsetLeft;
	public float horizontalOffsetRight;
	public float verticalOffsetTop;
	public float verticalOffsetBottom;

	private DynamicGameObjectPool sparklePool;
	
	private IEnumerator Sparkle()
	{
		sparklePool = new DynamicGameObjectPool(sparklePrefab, 5, 2, parent);
		while(true)
		{
			// The spot is the parent's anchored position plus a random offset within the
			// left-right and bottom-top ranges.
			Vector2 position = parent.anchoredPosition + new Vector2(Random.Range(horizontalOffsetLeft, horizontalOffsetRight), Random.Range(verticalOffsetBottom, verticalOffsetTop));
			GameObject sparkle = sparklePool.AcquireObject();
			RectTransform sparkleRect = sparkle.GetComponent<RectTransform>();
			sparkleRect.anchoredPosition = position;
			
			// An interval of 1 with randomize 0.2 gives waits between 0.8 and 1.2 seconds.
			yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(sparkleIntervalSeconds + Random.Range(-randomizeIntervalSeconds, randomizeIntervalSeconds)));
		}
	}
	
	private void OnEnable()
	{
		StartCoroutine(Sparkle());
	}
}
