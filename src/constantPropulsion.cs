using UnityEngine;

public class constantPropulsion : MonoBehaviour {
    private Rigidbody2D _r;
    private Transform _t;
	// Use this for initialization
	void Awake () {
        _r = GetComponent<Rigidbody2D>();
        _t = transform;
	}
    public float force = 100f;
	// Update is called once per frame
	void FixedUpdate () {
        // Time.deltaTime inside FixedUpdate is the fixed step, so thrust per step scales with mass
        // and the step length.
        _r.AddForce(_t.up * force * Time.deltaTime * _r.mass);
	}
}
