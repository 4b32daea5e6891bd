/*
 * Drives an on-screen coin or key counter: each frame Update moves the displayed number a step
 * toward the player's balance and runs a short collect effect. runGetAnimation starts that effect
 * by lowering the shown number by getAmount. It then takes itemToGet through a wait state, a
 * fly-in toward this counter and a pop of itemImage, after which the counter counts back up. The
 * Text must always hold a plain integer, because Update parses it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CoinUpdater : MonoBehaviour
{
    private Text _text;

    [HideInInspector]
    public Text plusCoinsText;
    private int _frame;
    private bool _updating;
    public Utils.Currency currency;

    private bool _runningGetAnimation;
    public GameObject itemToGet;
    public GameObject itemImage;
    [HideInInspector]
    public int getAmount = 1;
    private float _getWaitTime = 0.2f;
    private float _getRunTime = 0.5f;
    private float _getTimer;
    private int _getState;
    private Vector2 _getItemStartPosition;
    /// <summary>
    /// Set by runGetAnimation so that Start, if it runs afterwards, does not overwrite the lowered
    /// key count.
    /// </summary>
    private bool _overrideAmount;

    private float _itemPopAnimationTime = 0.3f;
    private float _itemStartScale = 1f;
    private bool _hasShownPlusCoins;
    public float baseWidth = 50f;
    private bool _hasStarted;
    [HideInInspector]
    public Transform _flyingCoins;
    private ParticleSystem _particles;
    private ParticleAttraction _particleAttraction;

    [HideInInspector]
    public Transform coinImage;
    [HideInInspector]
    public RectTransform bg;
    [HideInInspector]
    public Transform IAPButton;

    public float coinAmountMultiplier = 2.5f;
    public float coinLargeAmountLimiter = 5f;

    private int _amount;

    private void Start()
    {
        _text = GetComponent<Text>();
        if (!_overrideAmount && currency == Utils.Currency.Keys)
        {
            _text.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.keys.ToString();
        }
    }
	
    private void Update()
    {
        if (SingletonBase<PlayerDataManager>.Instance.PlayerData == null || _text == null)
        {
            return;
        }

        int coins = 0;

        if (currency == Utils.Currency.Coins)
        {
            coins = SingletonBase<PlayerDataManager>.Instance.PlayerData.coins;
        }
        else
        {
            coins = SingletonBase<PlayerDataManager>.Instance.PlayerData.keys;
        }

        // The displayed number is itself the animation state: it is parsed back each frame rather
        // than stored separately.
        int frameCoins = int.Parse(_text.text);
            
        if (!_runningGetAnimation)
        {

            // Key counters always resume counting; coin counters count only while _updating is
            // already set.
            if (currency == Utils.Currency.Keys && !_updating)
            {
                _updating = true;
            }

            if (_updating)
            {
                int dif = Mathf.Abs(frameCoins - coins);
                // Each step covers 1/26 of the remaining gap, with a minimum of 1, so large gaps
                // close fast and slow down near the end; a gap of 520 moves 20 this frame.
                int change = Mathf.Max(dif / 26, 1);
                if (coins > frameCoins)
                {
                    _text.text = (frameCoins + change).ToString();
                }
                else if (coins < frameCoins)
                {
                    _text.text = (frameCoins - change).ToString();
                }
                else
                {
                    _updating = false;
                    _hasShownPlusCoins = false;
                    _hasStarted = false;
                }
            }

            _frame++;

            // State 3 is the pop: scale rises to 1.5 times the start scale at 0.15 s and returns
            // to 1 at 0.3 s. The timer is clamped there so the pop ends exactly at the start
            // scale.
            if (_getState == 3)
            {
                _getTimer += Time.deltaTime;

                if (_getTimer >= _itemPopAnimationTime)
                {
                    _getTimer = _itemPopAnimationTime;
                    _getState = 0;
                }

                float scale = 1f + Mathf.PingPong(_getTimer, _itemPopAnimationTime * 0.5f) / (_itemPopAnimationTime * 0.5f) * 0.5f;

                itemImage.transform.localScale = new Vector3(scale * _itemStartScale, scale * _itemStartScale, 1f);
            }
        }
        else
        {
            // State 1 waits for _getWaitTime; state 2 flies the item over _getRunTime.
            if (_getState == 1)
            {
                _getTimer -= Time.deltaTime;
                if (_getTimer <= 0)
                {
                    _getTimer = _getRunTime;
                    _getState = 2;
                }
            }
            else if (_getState == 2)
            {
                _getTimer -= Time.deltaTime;
                if (_getTimer <= 0)
                {
                    _getState = 3;
                    _runningGetAnimation = false;
                    _getTimer = 0f;

                    // The image's scale as the pop begins becomes the base scale for state 3.
                    _itemStartScale = itemImage.transform.localScale.x;
                    itemToGet.SetActive(false);
                }

                Vector2 point = GetComponent<RectTransform>().position;
                float progress = 1f - _getTimer / _getRunTime;
                // Cosine easing: progress 0.25 becomes about 0.15 and 0.5 stays 0.5, so the item
                // starts and lands slowly.
                progress = 0.5f - Mathf.Cos(progress * Mathf.PI) * 0.5f;
                itemToGet.GetComponent<RectTransform>().position = new Vector2(Mathf.Lerp(_getItemStartPosition.x, point.x, progress), Mathf.Lerp(_getItemStartPosition.y, point.y, progress));
            }
        }
    }

    /// <summary>
    /// startPosition is a world position. _text may still be unset if this runs before Start, so it
    /// is fetched here.
    /// </summary>
    public void runGetAnimation(Vector2 startPosition)
    {
        _runningGetAnimation = true;
        _getRunTime = 0.5f;
        _getWaitTime = 1.2f;
        _getTimer = _getWaitTime;
        _getState = 1;
        itemToGet.GetComponent<RectTransform>().position = startPosition;
        _getItemStartPosition = itemToGet.GetComponent<RectTransform>().position;
        itemToGet.SetActive(true);

        if (_text == null)
        {
            _text = GetComponent<Text>();
        }

        if (currency == Utils.Currency.Coins)
        {
            // Showing the balance minus getAmount lets Update count up to the real balance once
            // the item arrives.
            _text.text = (SingletonBase<PlayerDataManager>.Instance.PlayerData.coins - getAmount).ToString();
        }
        else if (currency == Utils.Currency.Keys)
        {
            _text.text = (SingletonBase<PlayerDataManager>.Instance.PlayerData.keys - getAmount).ToString();
        }

        _overrideAmount = true;
    }
}
