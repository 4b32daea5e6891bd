/*
 * Makes a collectable bob vertically along an animation curve. When player 1's car touches it
 * while the round is not over, it plays a sound and particles, counts towards a collect-items
 * mission condition, reports itself to the scene and to its handler, and destroys itself.
 */
using UnityEngine;

public class CollectableItemBehavior : MonoBehaviour {

	public AnimationCurve movement;
	[SerializeField] float _amplitude = 4;
	[SerializeField] float _movementTime = 4;
	public bool randomStartPosition = false;
	public ParticleSystem particleEffect;
	public ParticleSystem appearEffect;
	public string audioEffectName = "win1";

	private float _startHeight;
	private float _timer;

	private bool _collected = false;

	private Transform _transform;

	public CollectableHandler handler;

	// Use this for initialization
	void Start () {
		_startHeight = transform.position.y;

		_timer = 0;
		_transform = transform;
		if (randomStartPosition) {
			// A random phase between 0 and _movementTime keeps several items on the same curve out
			// of step.
			_timer = Random.Range(0f,1f)*_movementTime;
		}
	}

	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
		// The curve is sampled at elapsed time over _movementTime, so one unit of curve time lasts
		// _movementTime seconds and the curve's wrap mode decides what happens past 1; with the
		// defaults of 4 and 4, a curve value of 0.5 lifts the item 2 units above its start height.
		_transform.position = new Vector3(transform.position.x, _startHeight + movement.Evaluate((_timer/_movementTime)) * _amplitude, transform.position.z);
	}

	public void playAppearEffect() {
		if (appearEffect != null) {
			Instantiate(appearEffect, transform.position, Quaternion.identity);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (_collected)
		{
			return;
		}
		BaseScene bs = FindObjectOfType<BaseScene>();
		if (bs.roundOver)
		{
			return;
		}
		if (other.transform.parent != null) {
			CarBehavior carscript = other.transform.parent.GetComponent<CarBehavior>();
			if (carscript != null)
			{
				if (carscript.GetPlayer() == 1)
				{
					_collected = true;
					SingletonBase<AudioManager>.Instance.FXPlayOneShot(audioEffectName, false);

					if (particleEffect != null)
					{
						Instantiate(particleEffect, transform.position, Quaternion.identity);
					}

					if (SingletonBase<MissionManager>.Instance.Mission != null)
					{
						SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(Utils.EndConditionType.CollectItems, 1);
					}

					// The scene is told first; then the handler reveals the next item, and this
					// object goes at the end of the frame.
					bs.ItemCollected(gameObject);
					if (handler != null) {
						handler.ObjectCollected();
					}
					Destroy(this.gameObject);
				}
			}
		}
	}
}
