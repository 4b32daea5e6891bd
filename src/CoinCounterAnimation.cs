/*
 * Animates a coin total text toward the saved coin count. PlayCoins works out how many coins were
 * gained and may fire a burst of flying coin particles; 0.7 seconds later StartUpdating shakes the
 * coin icon, shows the plus text and lets Update count the text step by step, while with nothing
 * to show counting starts at once. _state orders this: NotStarted is idle, ParticlesStarted waits
 * for the delay, CounterStarted counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCounterAnimation : MonoBehaviour {

    private Text _text;
	public Text plusCoinsText;
    private int _counterValue = -1;
	private int _playerDataValue = -1;
    private int _frame = 0;
	
	private CounterState _state = CounterState.NotStarted;
	
	private bool _updating = false;
	private bool _overrideAmount = false;
	
	private bool _hasStarted = false;
	
	public Transform _flyingCoins;
	private ParticleSystem _particles;
	private ParticleAttraction _particleAttraction;
	
	public Transform coinImage;
	public RectTransform bg;
	public float baseWidth = 50f; //the starting width of the coin bg before increased by multipliers
	
	private int _amount;
	private int _amountFromplayCall;
	
	public Transform IAPButton;
	public float coinAmountMultiplier = 2.5f;
	public float coinLargeAmountLimiter = 5f;
	private bool _isRunning = true;

	void Awake() {
		if (_flyingCoins != null) {
			_particles = _flyingCoins.GetComponent<ParticleSystem>();
			_particleAttraction = _flyingCoins.GetComponent<ParticleAttraction>();
		}
			
	}
	
	void Start() {
		_text = GetComponent<Text>();
		
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData == null || _text == null)
			return;
		
		// Only an idle counter takes the saved value, so a PlayCoins call made before Start keeps
		// its lower starting value.
		if (_state == CounterState.NotStarted)
			_counterValue = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins;

		_playerDataValue = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins;
		UpdateText();
	}
	
	void OnEnable() {
		MenuScreenBase.EnteredMenu += EnteredMenu;
	}
	
	void OnDisable() {
		MenuScreenBase.EnteredMenu -= EnteredMenu;
	}
	
	/// <summary>
	/// While idle, entering a menu snaps the text straight to the saved coins.
	/// </summary>
	void EnteredMenu() {
		if (_state == CounterState.NotStarted && _text != null) {
			_text.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins.ToString();
		}
	}
	
	void UpdateText() {
		if (_text != null)
			_text.text = _counterValue.ToString();
	}
	
	public void PlayCoins(int amount = 0, bool showCoins = true) {
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData == null)
			return;
		
		if (_counterValue == -1) {
			_counterValue = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins;
		}
		
		// A given amount rewinds the display to coins minus amount so it counts up by that much;
		// with none, the gain is how far the display lags, e.g. 120 saved and 100 shown gives 20.
		if (amount != 0) {
			_counterValue = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins - amount;
		}
		else {
			amount = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins - _counterValue;
		}
        
        UpdateText();

        // Gains of zero or less, or showCoins false, skip the particles and plus text and start
        // counting at once.
        if (amount > 0 && showCoins == true) {
			ShowCoinUpdate coinScript = plusCoinsText != null ? plusCoinsText.GetComponent<ShowCoinUpdate>() : null;
			if (coinScript != null && coinScript.isActiveAndEnabled) {
				coinScript.Reset();
            }
			_amount = amount;
			_amountFromplayCall = _amount;
			Invoke("StartUpdating", 0.7f);
			_state = CounterState.ParticlesStarted;
			StartCoins(amount);
		}
		else {
			_state = CounterState.CounterStarted;
		}
	}
	
	void Update() {
		if (SingletonBase<PlayerDataManager>.Instance.PlayerData == null || _text == null)
			return;

		_playerDataValue = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins;

		if (_state == CounterState.CounterStarted)  {
            var abs = Mathf.Abs(_counterValue - _playerDataValue);
            // Integer step of a 26th of the gap, at least 1, so large gaps close quickly and the
            // step never exceeds the gap; e.g. a gap of 260 moves 10, a gap of 20 moves 1.
            var step = Mathf.Max(abs / 26, 1);
			if (_playerDataValue > _counterValue) { //count up
                _counterValue = _counterValue + step;
			}
			else if (_playerDataValue < _counterValue) { //count down
				_counterValue = _counterValue - step;
			}
			//We got there
			else {
				_state = CounterState.NotStarted;
			}
			
			UpdateText();
		}
	}

	void StopShaking() {
		coinImage.GetComponent<CoinAnimation>().SetShaking(false);
	}
	
	void StartUpdating() {
		_state = CounterState.CounterStarted;
		// PlayCoins sets _amount and _amountFromplayCall together, so the plus text is shown once,
		// by the second check, and both are then cleared.
		if (_amount != 0) {
			if (coinImage != null) {
				coinImage.GetComponent<CoinAnimation>().StartShaking();
			}
			if (plusCoinsText != null && _amountFromplayCall == 0) {
				plusCoinsText.GetComponent<ShowCoinUpdate>().Show(_amount);
			}
			_amount = 0;
		}
		if (plusCoinsText != null && _amountFromplayCall != 0) {
			plusCoinsText.GetComponent<ShowCoinUpdate>().Show(_amountFromplayCall);
		}
		_amountFromplayCall = 0;
	}
	
	void StartCoins(int amount) {
		if (_flyingCoins != null && _particles != null) {
			// The coin sound plays only in the menu scene.
			if (SingletonBase<GameManager>.Instance.activeScene == Utils.Scenes.Menu) {
				SingletonBase<AudioManager>.Instance.FXPlayOneShot("Moneybang_ver2_bip", true);
			}
			// Above 100 particles the excess is compressed by a square root, e.g. 100 coins give
			// 250 raw, then 100 + sqrt(150) * 5 ≈ 161, and the result is kept within 5 to 400.
			int particleCount = (int)(amount * coinAmountMultiplier);
			if (particleCount > 100) {
				particleCount = (int)(100f + Mathf.Sqrt(particleCount - 100) * coinLargeAmountLimiter);
			}
			particleCount = Mathf.Clamp(particleCount, 5, 400);
			
			var emission = _particles.emission;
			var rate = emission.rate;
			rate.constantMax = particleCount;
			emission.rate = rate;
			
			_particles.Play();
		}
	}
	
	
	enum CounterState {
		NotStarted,
		ParticlesStarted,
		CounterStarted
		
	}
	
}
