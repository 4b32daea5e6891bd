/*
 * Moves the object horizontally at speed units per second, bouncing between -border and border,
 * and adds a small vertical drift from the cosine of game time. At each bounce the direction flips
 * and the x scale becomes the negative of the new direction, which mirrors the object.
 */
using UnityEngine;

public class SineMovement : MonoBehaviour {

    public float amplitude = 0.5f;
    public float speed = 15.0f;
    public float border = 20.0f;

    private Transform _transform;
    private int direction = -1;

	void Awake () {
        _transform = GetComponent<Transform>();
	}

    void Start()
    {
    }
	
    void Update()
    {
        Vector3 temp = _transform.position + new Vector3(direction * speed * Time.deltaTime, Mathf.Cos(Time.time) * amplitude * Time.deltaTime, 0);
        // The check uses the proposed position, yet that position is still applied, so the object
        // can step slightly past the border before it turns back.
        if (temp.x >= border)
        {
            direction = -direction;
            _transform.localScale = new Vector3(-direction, 1, 1);
        }
        else if (temp.x < -border)
        {
            direction = -direction;
            _transform.localScale = new Vector3(-direction, 1, 1);
        }
        _transform.position = temp;
    }
}
