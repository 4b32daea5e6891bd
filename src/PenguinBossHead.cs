/*
 * Runs the boss head's second phase. Once StartPhaseTwo is called, the head detaches from its
 * joints, rockets off the top of the screen, reappears above the arena and descends while
 * laughing. It then spawns an eye and sways on two independent sine waves around a fixed centre.
 * While that phase runs, Update keeps the body and helmet pinned at fixed offsets above the head.
 * The helmet script calls stopMoving, StartShaking and DestroyEye to freeze the head, jitter it
 * and remove the eye when the boss dies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PenguinBossHead : MonoBehaviour {
	public GameObject flames;
	public GameObject eyePrefab;
	public Transform eyeLocation;
	private Transform cannon;
	public Transform emperorBody;
	public Transform helmet;
	public Transform beak1;
	public Transform beak2;
	public float verticalAmplitude;
	public float horizontalAmplitude;

	public float verticalSpeed;
	public float horizontalSpeed;
	public float initialDescentSpeed;
	private Transform _transform;
	private Vector3 origo;

	private bool secondPhaseActive = false;

	public GameObject bulletPrefab;

	private GameObject eye;

	public GameObject[] ignoreCollisionObjects;
	// Use this for initialization
	void Start() {
		this._transform = this.transform;
	}

	public void StartPhaseTwo() {
		// Guards against a second call starting a second flight coroutine that would fight the
		// first over the head's position.
		if (this.secondPhaseActive) {
			return;
		}

		this.secondPhaseActive = true;
		this.StartCoroutine(this.FlyOffScreen());
	}

	// Update is called once per frame
	void Update() {
		if (this.secondPhaseActive) {
			// The offsets are applied every frame after the head's own movement, so the body sits
			// 8 units and the helmet 17 units above it wherever the coroutines place it.
			this.emperorBody.position = this._transform.position + new Vector3(0, 8f);
			this.helmet.position = this._transform.position + new Vector3(0, 17f);
		}
	}

	private IEnumerator FlyOffScreen() {
		Rigidbody2D rb = this.GetComponent<Rigidbody2D>();
		this.flames.SetActive(true);
		// Removing the hinge and making the body kinematic with zero velocity stops physics from
		// overriding the scripted position changes below.
		Destroy(this.GetComponent<HingeJoint2D>());
		rb.bodyType = RigidbodyType2D.Kinematic;
		rb.velocity = Vector3.zero;
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		this._transform.rotation = Quaternion.Euler(Vector3.zero);
		Destroy(this.helmet.GetComponent<HingeJoint2D>());
		this.helmet.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		this.helmet.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
		// Speed starts slightly downward and gains 250 units per second each second; at a
		// deltaTime of 0.02 the first frame moves the head -0.2 and leaves speed at -5, so it dips
		// briefly before climbing.
		float speed = -10f;
		while (this._transform.position.y < 500f) {
			this._transform.position += Vector3.up * speed * Time.deltaTime;
			speed += Time.deltaTime * 250f;
			yield return null;
		}

		yield return new WaitForSeconds(2f);
		// After the 2 s pause, the head jumps to x 0 above the arena before it descends.
		this._transform.position = new Vector3(0f, 210f, 0f);
		yield return null;
		this.StartCoroutine(this.laugh());
		// Descending at 33 units per second from 210 to 65 takes about 4.4 s, and the beaks are
		// moved along with it each frame.
		while (this._transform.position.y > 65f) {
			this._transform.position -= Vector3.up * 33f * Time.deltaTime;
			this.beak1.position = this._transform.position + new Vector3(-20f, 0f);
			this.beak2.position = this._transform.position + new Vector3(-20f, -10f);
			yield return null;
		}
		// The sway centre shares the x of the teleport and the y where the descent stopped, so the
		// sine motion starts without a jump.
		this.origo = new Vector3(0f, 65f, 0f);
		this.eye = Instantiate(this.eyePrefab, this.eyeLocation.position, Quaternion.identity, this._transform);
		this.eye.GetComponent<PenguinBossEye>().ignoreCollisionObjects = this.ignoreCollisionObjects;

		this.StartCoroutine(this.VerticalMovement());
		this.StartCoroutine(this.HorizontalMovement());
	}

	public void DestroyEye() {
		Destroy(this.eye);
	}

	public void stopMoving() {
		// Stops every coroutine on this component, including both sway loops and any shaking
		// started earlier.
		this.StopAllCoroutines();
	}

	public void StartShaking() {
		this.StartCoroutine(this.ShakeHead());
	}

	private IEnumerator laugh() {
		SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "penguinboss_laugh1" }, 2f);
		yield return new WaitForSeconds(1.1f);
		SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "penguinboss_laugh2" }, 2f);
	}

	private IEnumerator ShakeHead() {
		// Moves 3 units right and then 3 left over six frames, a net zero per cycle, so the head
		// jitters in place until its coroutines are stopped.
		while (true) {
			this._transform.position += new Vector3(1f, 0f, 0f);
			yield return null;
			this._transform.position += new Vector3(1f, 0f, 0f);
			yield return null;
			this._transform.position += new Vector3(1f, 0f, 0f);
			yield return null;

			this._transform.position += new Vector3(-1f, 0f, 0f);
			yield return null;
			this._transform.position += new Vector3(-1f, 0f, 0f);
			yield return null;
			this._transform.position += new Vector3(-1f, 0f, 0f);
			yield return null;
		}
	}

	private IEnumerator VerticalMovement() {
		// Starting at PI makes the sine begin at 0 and turn negative, so the head first moves down
		// from the centre.
		float angularTimer = Mathf.PI;
		while (true) {
			angularTimer += Time.deltaTime * this.verticalSpeed;
			float yPos = Mathf.Sin(angularTimer) * this.verticalAmplitude;

			// Each sway coroutine rewrites only its own axis and keeps the other axis as it is, so
			// the vertical and horizontal loops can run together.
			this._transform.position = new Vector3(this._transform.position.x, this.origo.y + yPos, 0);

			yield return 0;
		}
	}

	private IEnumerator HorizontalMovement() {
		float angularTimer = 0;
		while (true) {
			angularTimer += Time.deltaTime * this.horizontalSpeed;
			float xPo = Mathf.Sin(angularTimer) * this.horizontalAmplitude;

			this._transform.position = new Vector3(this.origo.x + xPo, this._transform.position.y, 0);
			yield return 0;
		}
	}
}
