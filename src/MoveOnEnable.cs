/*
 * Slides a RectTransform by moveVector over moveTime, shaped by curve, each time it is enabled;
 * with moveOnlyOnce set, later enables snap straight to the end position.
 */
using System.Collections;
using UnityEngine;

public partial class MoveOnEnable : MonoBehaviour
{
	public bool moveOnlyOnce = true;

	public float moveTime;

	public Vector3 moveVector;

	public AnimationCurve curve;

	private bool _movedAlready;

	private Vector3 startPosition;

	private void OnEnable()
	{
		if (!moveOnlyOnce || !_movedAlready)
		{
			StartCoroutine(Tick());
		}
		else
		{
			GetComponent<RectTransform>().localPosition = startPosition + moveVector;
		}
		_movedAlready = true;
	}

	private IEnumerator Tick()
	{
		RectTransform rect = GetComponent<RectTransform>();
		float time = 0f;
		startPosition = rect.localPosition;
		while (time < moveTime)
		{
			time += Time.deltaTime;
			// Clamped so the last frame samples the curve at exactly 1.
			if (time > moveTime)
			{
				time = moveTime;
			}
			float f = curve.Evaluate(time / moveTime);
			rect.localPosition = new Vector2(startPosition.x + moveVector.x * f, startPosition.y + moveVector.y * f);
			yield return null;
		}
	}
}
