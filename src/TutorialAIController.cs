/*
 * Gives the tutorial car random steering, re-picked every 0.5–3 s and halved toward zero on each
 * call, so each pick fades within a few frames.
 */
using UnityEngine;

public class TutorialAIController : ICarController
{
	int phase = 0;
	float timer = 0f;
	float dir = 0f;

	public void Destroy()
	{

	}

	public float GetControl()
	{
		timer -= Time.deltaTime;

		if(timer <=0f)
        {
			timer = Random.Range(0.5f, 3f);
			dir = Random.Range(-1f, 1f);
		}

		dir = Mathf.Lerp(dir, 0, 0.5f);

		if(dir < 0.01 && dir > -0.01)
        {
			dir = 0f;
        }
		

		return dir;
	}
}
