/*
 * Shows the average frame rate in a Text label, averaged over measureInterval seconds of real
 * time, which defaults to 0.5 when not positive. It destroys itself outside debug builds or when
 * showFPSCounter is off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FpsCounter : MonoBehaviour
{
	public float measureInterval;

	private Text label;
	private int frames;
	private float accumulatedTime;
	private float previousMeasureTime;

	void Awake()
	{
		if(!Debug.isDebugBuild)
			Destroy(gameObject);
	}

	void Start()
	{
		if (!GameManager.Instance.showFPSCounter)
			Destroy (gameObject);
		label = GetComponent<Text>();
		if (measureInterval <= 0)
			measureInterval = 0.5f;
	}

	void Update()
	{
		++frames;

		accumulatedTime += Time.realtimeSinceStartup - previousMeasureTime;
		previousMeasureTime = Time.realtimeSinceStartup;

		if (accumulatedTime >= measureInterval) {
			// For example, 31 frames over 0.52 s gives 59.
			int avgFrameRate = (int)(frames / accumulatedTime);
			label.text = "Fps " + avgFrameRate;
			accumulatedTime = 0;
			frames = 0;
		} 
	}
}
