/*
 * Scrolls a RectTransform one step at a time along a single axis, easing each step with an
 * AnimationCurve and pausing between steps. Awake records the starting local position. OnEnable
 * starts a coroutine that first resets the transform to that position. The loop then shifts the
 * transform by movementAmount per step and jumps back to the start after elementAmount minus one
 * steps, then repeats.
 */
using UnityEngine;
using System.Collections;

public partial class UIAutoroller : MonoBehaviour {
	/// <summary>
	/// Receives the normalized time from 0 to 1 and returns the fraction of movementAmount covered
	/// at that moment.
	/// </summary>
	public AnimationCurve move;
	Coroutine animation;
	RectTransform _transform;
	Vector3 _originalPosition;
	public bool moveVertically = true;
	/// <summary>
	/// Distance in local units moved by each step; positive values move down or left.
	/// </summary>
	public float movementAmount = 64.0f;
	/// <summary>
	/// Number of items in the cycle; after elementAmount minus one steps the position wraps back to
	/// the start.
	/// </summary>
	public int elementAmount = 5;
	public float transitionTime = 0.5f;
	public float waitTime = 1.5f;

	void Awake()
	{
		_transform = GetComponent<RectTransform>();
		_originalPosition = _transform.localPosition;
	}

	void OnEnable()
	{
		animation = StartCoroutine(MovementLoop());
	}

	IEnumerator MovementLoop()
	{
		int elementIndex = 1;
        // Each time the object is enabled, the loop starts again from the recorded original
        // position with the index at 1.
        _transform.localPosition = _originalPosition;
		yield return new WaitForSeconds(waitTime);

        while (true) {
			//Start transition
			float startTime = Time.time;
			Vector3 startPosition = _transform.localPosition;
			Vector3 endPosition = Vector3.zero;
			float elapsed = 0;

			while(Time.time < (startTime + transitionTime))
			{
				// Starts from the current position so that the axis not being animated keeps its
				// value.
				endPosition = _transform.localPosition;

				// Gives the normalized progress through this step, from 0 to below 1, before it is
				// shaped by the curve.
				elapsed = (Time.time - startTime) / transitionTime;
				elapsed = move.Evaluate(elapsed);

				if(moveVertically) { endPosition.y = startPosition.y - movementAmount * elapsed; }
				else { endPosition.x = startPosition.x - movementAmount * elapsed; }

				_transform.localPosition = endPosition;

				yield return null;
			}
			// The last frame of the loop ends before progress reaches 1, so the position is set to
			// the exact full offset here to keep steps from drifting.
			if(moveVertically) { endPosition.y = startPosition.y - movementAmount; }
			else { endPosition.x = startPosition.x - movementAmount; }
			_transform.localPosition = endPosition;
			++elementIndex;
			// With the defaults (5 items, 64 units), the index goes 2, 3, 4 over offsets of 64,
			// 128 and 192. On the fourth step, which reaches 256, the index hits 5 and the
			// position snaps back to the original.
			if (elementIndex >= elementAmount)
			{
				_transform.localPosition = _originalPosition;
				elementIndex = 1;
			}

			//Wait a moment
			yield return new WaitForSeconds(waitTime);
		}
	}
}
