/*
 * Shows a lag image while the network manager reports problems, and blinks it between two sprites.
 * Update switches the image only when NetworkProblemsDetected changes, tracking what is shown in
 * _showingLagIndicator. A coroutine started on enable counts frames only while the image is shown
 * and swaps the sprite every 40 counted frames.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;

public class NetworkLagIndicator : MonoBehaviour
{
	public GameObject lagIndicatorImageObj;
	public Sprite lagIndicatorImage1;
	public Sprite lagIndicatorImage2;

	private MyNetworkManager myNetworkManager;
	private Image _image;
	private Coroutine _spriteSwitchRoutine;
	private bool _showingLagIndicator = false;

	// Unity callbacks
	void Start()
	{
		// The cast requires the network manager singleton to be a MyNetworkManager.
		myNetworkManager = (MyNetworkManager)NetworkManager.singleton;
		_image = lagIndicatorImageObj.GetComponent<Image>();
	}

	void OnEnable()
	{
		lagIndicatorImageObj.SetActive(false);
		_showingLagIndicator = false;
		_spriteSwitchRoutine = StartCoroutine(SwitchSpriteEveryNFrames(40));
	}
	
	void OnDisable()
	{
		StopCoroutine(_spriteSwitchRoutine);
	}

	void Update()
	{
		if (myNetworkManager.NetworkProblemsDetected && !_showingLagIndicator)
		{
			lagIndicatorImageObj.SetActive(true);
			_showingLagIndicator = true;
		}
		else if (!myNetworkManager.NetworkProblemsDetected && _showingLagIndicator)
		{
			lagIndicatorImageObj.SetActive(false);
			_showingLagIndicator = false;
		}
	}

	// private methods
	private IEnumerator SwitchSpriteEveryNFrames(int n)
	{
		int frameCount = 0;
		while (true)
		{
			yield return null;
			if (_showingLagIndicator)
			{
				frameCount++;
			}

			if (frameCount >= n)
			{
				frameCount = 0;
				// Any sprite other than the first, including none, is replaced by the first.
				if (_image.sprite == lagIndicatorImage1)
				{
					_image.sprite = lagIndicatorImage2;
				}
				else
				{
					_image.sprite = lagIndicatorImage1;
				}
			}
		}
	}
}
