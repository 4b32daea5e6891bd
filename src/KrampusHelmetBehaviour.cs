/*
 * Extends the helmet so a boss can take several hits. Each kill call costs one hit point, and
 * until the last one it raises a shield, ignores further kill calls and switches the mission to
 * its alternate car pool and spawn interval. Update counts down a timer that, once expired, drops
 * the shield and clears those mission flags again. After the final hit, a boss also sets off a
 * spiral of explosions.
 */
using UnityEngine;

public class KrampusHelmetBehaviour : HelmetBehavior {
	public GameObject energyShield;
	public GameObject explosionPrefab;
	public GameObject blueStars;

	private bool _isBossKrampus;
	private bool _immune;
	private bool _exploding;
	private float _explosionRadius;
	private float _explosionAngle;
	private int _explosionCount;
	/// <summary>
	/// The burst stops only once the count exceeds this, so 13 explosions are spawned in all.
	/// </summary>
	private int _maxNumberOfExplosions = 12;
	private float _explosionTimer;

	private int _maxHp = 3;
	private int _hp = 3;
	private float _originalMinionSpawnTime = 5;
	private float _minionSpawntimer = 5;

	protected override void Start() {
		base.Start();
		GameManager gm = GameManager.Instance;
		energyShield.GetComponent<Collider2D>().enabled = false;
		Color color = energyShield.GetComponent<SpriteRenderer>().color;

		energyShield.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0);
		if (MissionManager.Instance.Mission != null) 
		{
			MissionManager.Instance.Mission.UseAlternativeCarPool = false;
			MissionManager.Instance.Mission.UseCustomSpawnInterval = false;
			// Only mission version 1 or mission 124 gets the three-hit boss; any other mission
			// helmet dies on its first hit. Outside missions _hp keeps its initial 3.
			if (MissionManager.Instance.Mission.MissionVersion == 1 || MissionManager.Instance.Mission.MissionID == 124) 
			{
				_hp = _maxHp;
				_isBossKrampus = true;
			}
			else 
			{
				_hp = 1;
			}
		}
	}

	public override void KillPlayer() {
		if (_immune) {
			return;
		}
		GameManager gm = GameManager.Instance;
		_hp--;
		
		// With 3 hit points, the first two calls raise the shield and the third reaches zero and
		// kills. While _immune is set, calls return before _hp changes, so one shield absorbs any
		// number of hits.
		if(_hp <= 0) {
			base.KillPlayer();
			if (_isBossKrampus) 
			{
				_exploding = true;
			}
		} else
		{
			//otherwise set temporary invincibility!
			energyShield.GetComponent<Collider2D>().enabled = true;
			Color color = energyShield.GetComponent<SpriteRenderer>().color;
			energyShield.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b,1);

			_immune = true;
			_minionSpawntimer = _originalMinionSpawnTime;
			if(blueStars != null) {
				Instantiate(blueStars, transform.position, Quaternion.identity);
			}
			if (MissionManager.Instance.Mission != null) {
				MissionManager.Instance.Mission.UseAlternativeCarPool = true;
				MissionManager.Instance.Mission.UseCustomSpawnInterval = true;
			}
		}
	}
	protected override void Update() {
		base.Update();
		GameManager gm = GameManager.Instance;
		// A non-boss helmet runs the countdown only while shielded. A boss in a mission runs it
		// every frame, so the explosion burst can still play after death.
		if (MissionManager.Instance.Mission == null && !_immune)
		{
			return;
		}
		else 
		if (!_isBossKrampus && !_immune) 
		{
			return;
		}
		_minionSpawntimer -= Time.deltaTime;
		// The shield only drops once the timer has run out and the custom spawn interval is still
		// on, or, outside missions, once the timer has run out.
		if (_minionSpawntimer <= 0 && (MissionManager.Instance.Mission == null ? _immune : MissionManager.Instance.Mission.UseCustomSpawnInterval)) 
		{
			if (MissionManager.Instance.Mission != null) {
				MissionManager.Instance.Mission.UseAlternativeCarPool = false;
				MissionManager.Instance.Mission.UseCustomSpawnInterval = false;
			}
			_minionSpawntimer = _originalMinionSpawnTime;
			energyShield.GetComponent<Collider2D>().enabled = false;
			Color color = energyShield.GetComponent<SpriteRenderer>().color;
			energyShield.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b,0);
			_immune = false;
		}
		_explosionTimer -= Time.deltaTime;
		if(_exploding && _explosionTimer <= 0){
			// The angle advances 360 degrees per second of frame time, in radians, while the
			// radius grows 2.4 per explosion with a random distance inside it. This spreads the
			// bursts outward in a rough spiral, one every 0.15 seconds.
			_explosionAngle += 360 * Mathf.Deg2Rad * Time.deltaTime;
			float _explosionMiddle = Random.value * _explosionRadius;
			GameObject explosion =Instantiate(explosionPrefab, new Vector2(transform.position.x + Mathf.Cos(_explosionAngle) * _explosionMiddle,transform.position.y + Mathf.Sin(_explosionAngle) * _explosionMiddle), Quaternion.identity) as GameObject;
			_explosionCount++;
			_explosionRadius += 2.4f;
			_explosionTimer = 0.15f;
			if(_explosionCount > _maxNumberOfExplosions){
				_exploding = false;
			}
		}
	}
}
