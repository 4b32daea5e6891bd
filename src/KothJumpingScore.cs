/*
 * Pops the score display whenever a player scores: the scale drops to zero, then follows
 * scaleCurve over one second of game time.
 */
using UnityEngine;

public class KothJumpingScore : MonoBehaviour
{
	public AnimationCurve scaleCurve;
	public float scaleSpeed = 1f;
	private Transform _transform;
	/// <summary>
	/// Starts at 1 so nothing animates before the first score; past 1, the last evaluated scale
	/// stays.
	/// </summary>
	private float _timer = 1f;

	void Awake()
	{
		_transform = GetComponent<Transform>();
	}

	void Update()
	{
		_timer += Time.deltaTime;
		if (_timer < 1f)
		{
			float newScale = scaleCurve.Evaluate(_timer);
			_transform.localScale = new Vector3(newScale, newScale, newScale);
		}
	}

	void OnEnable()
	{
		BaseScene.PlayerScored += DoOnScore;
	}

	void OnDisable()
	{
		BaseScene.PlayerScored -= DoOnScore;
	}

	private void DoOnScore(int player, int score, bool won)
	{
		_transform.localScale = Vector3.zero;
		_timer = 0f;
	}
}
