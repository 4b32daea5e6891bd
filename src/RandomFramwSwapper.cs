/*
 * Makes a sprite flicker at random. Each frame has a small chance to swap in alternate sprites for
 * this renderer and an extra light. They are restored after flickLength, and then a cooldown
 * blocks the next flicker.
 */
using UnityEngine;

public class RandomFramwSwapper : MonoBehaviour
{
	public Sprite swapFrame;

	private Sprite _normal;
	private Sprite _extraNormal;
	private SpriteRenderer _sr;
	private bool _flicks;

	public SpriteRenderer extraLight;
	public Sprite extraLightSwapFrame;

	private float changeToFlick = 5;
	private float flickLength = 0.13f;

	void Start () {
		_sr = GetComponent<SpriteRenderer>();
		_normal = _sr.sprite;

		if (extraLight != null)
		{
			_extraNormal = extraLight.sprite;
		}
		else
		{
			// With no extra light assigned, the first child's SpriteRenderer is used, so the
			// object needs at least one child.
			extraLight = transform.GetChild(0).GetComponent<SpriteRenderer>();
			_extraNormal = extraLight.sprite;
		}
	}

	void Update ()
	{
		// Values 0 to 999 that are below 5 give a 0.5% chance per frame. _flicks blocks a new
		// flicker during a swap or its cooldown.
		if(Random.Range(0,1000) < changeToFlick && !_flicks)
		{
			_flicks = true;
			_sr.sprite = swapFrame;
			if (extraLight != null)
			{
				extraLight.sprite = extraLightSwapFrame;
			}
			Invoke("changeBack", flickLength);
		}
	}

	void changeBack()
	{
		_sr.sprite = _normal;
		if (extraLight != null)
		{
			extraLight.sprite = _extraNormal;
		}
		// Cooldown of three flick lengths, 0.39 s, before _flicks clears.
		Invoke("nextFlick", flickLength * 3);
	}

	void nextFlick()
	{
		_flicks = false;
	}
}
