/*
 * Offsets a RectTransform from its starting local position along one axis by the curve value times
 * movementMagnitude. The timer moves through the curve's 0 to 1 range at movementSpeed per second.
 * It loops, or with playOnce runs one pass per Play call.
 */
using UnityEngine;

public partial class SmoothPositionAnimation : MonoBehaviour {
	
	public AnimationCurve movementCurve;
    public bool playOnce;
    private bool singlePlaying;
	public float movementMagnitude = 10.0f;
	public float movementSpeed = 0.3f;
	public bool resetAfterPlayedOnce = true;
	public bool vertical = true;

	private float _timer;
	private RectTransform _rt;
	private Vector3 _startPosition;

	// Use this for initialization
	void Start () {
		_rt = GetComponent<RectTransform>();
		_startPosition = _rt.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        if ((playOnce && singlePlaying) || !playOnce)
        {
            _timer += Time.deltaTime * movementSpeed;
        }
		if(_timer > 1.0f)
		{
			if(!playOnce)
			{
				// Subtracting 1 keeps the overshoot, e.g. 1.02 becomes 0.02, so the loop does not
				// drift.
				_timer--;
			}
			else
			{
				singlePlaying = false;
				if(resetAfterPlayedOnce)
				{
					_timer = 0.0f;
				}
				else
				{
					// The timer holds at 1, leaving the object at the curve's end offset.
					_timer = 1.0f;
				}
			}
		}

		var delta = movementCurve.Evaluate(_timer) * movementMagnitude;
		if(vertical)
		{
			_rt.localPosition = new Vector2(_startPosition.x, _startPosition.y + delta);
		}
		else
		{
			_rt.localPosition = new Vector2(_startPosition.x + delta, _startPosition.y);
		}
	}

    public void Play()
    {
        singlePlaying = true;
    }
}
