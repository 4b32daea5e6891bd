/*
 * Scales a popup in from zero over 0.6 seconds along appearAnimation, and scales it out over 0.3
 * seconds along disappearAnimation before deactivating it. _direction is 1 while opening, -1 while
 * closing and 0 when idle. _timer counts down in unscaled time, so both animations still play when
 * the time scale is zero.
 */
using UnityEngine;

/// <summary>
/// Simple popup window script for Drive Ahead! core
/// </summary>

public class SimplePopup : MonoBehaviour {

	
	public AnimationCurve appearAnimation;
	public AnimationCurve disappearAnimation;
	
	private float _timer;
	private float _fullTime;
	private int _direction;
	private float _fullScale;
	
	// Use this for initialization
	void Start () {
	}
	
	void Awake () {
		
		_direction = 1;		// opening: 1 / closing: -1
		_fullScale = transform.localScale.x;
		transform.localScale = new Vector3();
		
		_fullTime = 0.6f;
		_timer = _fullTime;
	}
	
	
	void Update ()
	{
		if (_timer > 0)
		{
			_timer -= Time.unscaledDeltaTime;
			if (_timer <= 0)
			{
				_timer = 0;
			}
				
			// phase runs from 0 to 1 as _timer falls; for example, 0.3 seconds left of 0.6 gives
			// 0.5.
			float phase = 1 - (_timer / _fullTime);
			if (_direction > 0)
			{
				float scale = appearAnimation.Evaluate(phase) * _fullScale;
				transform.localScale = new Vector3(scale, scale, 1);
			}
			else if (_direction < 0)
			{
				float scale = disappearAnimation.Evaluate(phase) * _fullScale;
				transform.localScale = new Vector3(scale, scale, 1);
			}
			
			if (_timer <= 0)
			{
				// disappear animation complete: close popup
				if (_direction < 0)
				{
					this.gameObject.SetActive(false);
				}
				_direction = 0;   // If zero, animation is complete and popup is opened
			}
		}
	}
	
	
	public void ClosePopup ()
	{
		// Popup is still animating
		if (_direction != 0)
		{
			return;
		}
		
		// Any call made during either animation returns early, so a close request during opening
		// is dropped.
		_direction = -1;
		_fullTime = 0.3f;
		_timer = _fullTime;
	}


	public void SportsCrossPromoSelected()
	{
		var dataManager = SingletonBase<PlayerDataManager>.Instance;
        // The click is recorded in player data before the external link opens.
        dataManager.PlayerData.seenGuideItems.Add("SportsSoccerPopupClick");

        // The link differs only by whether player two is AI-controlled.
        if (SingletonBase<MatchSettings>.Instance.p2AIOn)
		{
            Application.OpenURL("https://app.appsflyer.com/com.pribevik.driveaheadsports?pid=DA_cross&c=kickoff_scr1P");
		}
		else
		{
            Application.OpenURL("https://app.appsflyer.com/com.pribevik.driveaheadsports?pid=DA_cross&c=kickoff_scr2P");
		}

		ClosePopup();
	}
}
