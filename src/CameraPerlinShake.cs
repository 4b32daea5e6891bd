/*
 * Shakes the camera up and down around the position it had one frame after Start. A coroutine
 * moves an offset back and forth at speed, bouncing between plus and minus the current value of an
 * amplitude curve, and multiplies the offset by strength. Starting a new shake stops the previous
 * one and resets the offset.
 */
using UnityEngine;
using System.Collections;

public partial class CameraPerlinShake : MonoBehaviour
{
	
    public AnimationCurve curve;
	public AnimationCurve curve2;
    private float _position = 0f;
    private float _time = 0f;
    private Transform _transform;
    private Vector3 _originalPos;
	public bool screenShakeEnabled = true;
	
    public float defaultStrength = 20;
    public float defaultSpeed = 20;
    public float defaultLength = 2f;
	
    private float side = -1f;
	
    IEnumerator Start()
    {
        _transform = transform;
        // The rest position is read one frame later, so placement done during the first frame is
        // included.
        yield return null;
        _originalPos = _transform.position;
    }
	
    public void shakeScreen()
    {
		if (!screenShakeEnabled)
			return;
		
        StopAllCoroutines();
        _position = 0f;
        StartCoroutine(shakeRoutine(defaultLength, defaultSpeed, defaultStrength, curve));
    }
    /// <summary>
    /// useCurve 0 picks curve; any other value picks curve2.
    /// </summary>
    public void shakeScreenWithCustomStrength(float length, float speed, float strength, int useCurve = 0)
    {
		if (!screenShakeEnabled)
			return;
		
        StopAllCoroutines();
        _position = 0f;
        if (useCurve == 0)
            StartCoroutine(shakeRoutine(length, speed, strength, curve));
        else
            StartCoroutine(shakeRoutine(length, speed, strength, curve2));
    }

    IEnumerator shakeRoutine(float length, float speed, float strength, AnimationCurve c)
    {
        // _time runs from 0 to 1 over length seconds and is the curve's input.
        for (_time = 0f; _time < 1f; _time += Time.deltaTime / length)
        {
            float Amplitude = 0;
            float amt = 0;
            Amplitude = c.Evaluate(_time);
            _position += Amplitude * Time.deltaTime * side * speed;

            // When the offset passes the curve's bound it is clamped and the direction flips; e.g.
            // amplitude 0.5 with offset 0.6 becomes 0.5 moving down.
            if (_position > Amplitude)
            {
                side = -side;
                _position = Amplitude;
            }
            if (_position < -Amplitude)
            {
                side = -side;
                _position = -Amplitude;
            }
            amt = _position;

            Vector3 newPos = _transform.position;
            newPos.y = _originalPos.y + _position * strength;
            _transform.position = newPos;
            yield return null;
        }
        // Restores the rest position exactly at the end.
        _transform.position = _originalPos;
    }
}
