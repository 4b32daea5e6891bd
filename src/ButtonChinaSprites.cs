/*
 * Swaps a button's image, sprite state and position to alternate values when the player region is
 * CN, and back otherwise. Start stores the originals before applying the region check, so
 * enableChina can restore them exactly.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ButtonChinaSprites : MonoBehaviour
{
    public Button target;
    private bool _sub;

    Image _targetImg;
    public bool visibleChinaOnly;
    public Sprite img;
    public SpriteState state;
    public Vector2 offset;
    RectTransform _rt;

    Sprite _origSprite;
    SpriteState _origSpriteState;
    Vector2 _origPos;

    void Start()
    {
        if (target != null)
        {
            _targetImg = target.image;
            if (_targetImg)
            {
                _origSpriteState = target.spriteState;
                _origSprite = _targetImg.sprite;
                _rt = _targetImg.GetComponent<RectTransform>();
                _origPos = _rt.anchoredPosition;
            }
        }
        bool enabled = SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN;
        enableChina(enabled);
    }

    public void enableChina(bool enabled)
    {
        // Nothing happens if target was null or had no image when Start ran.
        if (_targetImg)
        {
            if (enabled)
            {
                if (visibleChinaOnly)
                {
                    _targetImg.gameObject.SetActive(true);
                }
                _targetImg.sprite = img;
                target.spriteState = state;
                // Each swap resizes the image to its sprite's native size.
                _targetImg.SetNativeSize();
                // The offset is applied to the stored position, so repeated calls don't
                // accumulate.
                _rt.anchoredPosition = _origPos + offset;
            }
            else
            {
                // With visibleChinaOnly set, the image object is hidden outside CN.
                if (visibleChinaOnly)
                {
                    _targetImg.gameObject.SetActive(false);
                }
                _targetImg.sprite = _origSprite;
                target.spriteState = _origSpriteState;
                _targetImg.SetNativeSize();
                _rt.anchoredPosition = _origPos;
            }
        }
    }
}
