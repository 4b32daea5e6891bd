using UnityEngine;

public class PenguinBossSawBlade : MonoBehaviour {
	public float speed = 180f;
	[HideInInspector]
	public float defaultSpeed;
	private Transform _transform;

	private BaseScene _sceneScript;

	private SpriteRenderer _renderer;

	void Start() {
		this._transform = this.transform;
		// The speed set in the Inspector is saved at start so restoreDefaultSpeed can put it back
		// after it has been changed.
		this.defaultSpeed = this.speed;
		this._renderer = this.GetComponent<SpriteRenderer>();
		// This refers to the main scene in the level, calls it "sceneScript" //
		this._sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
	}

	// Update is called once per frame
	void Update() {
		Vector3 rotation = Vector3.zero;
		// Speed is in degrees per second around z, so the spin does not depend on frame rate.
		rotation.z = this.speed * Time.deltaTime;

		this._transform.Rotate(rotation);
	}

	public void restoreDefaultSpeed() {
		this.speed = this.defaultSpeed;
	}

	public void setRedness(float red) {
		Color colorRef = this._renderer.color;
		// Color channels here are in 0 to 1, so the red value from 0 to 255 is scaled down
		// before it lowers blue and green.
		colorRef.b = 1f - red / 255f;
		colorRef.g = 1f - red / 255f;
		this._renderer.color = colorRef;
	}
}
