/*
 * One car slot of the raid boss menu, identified by _index. Clicking opens the CarSelector for
 * this slot. SetCar shows the car's thumbnail with a border chosen by rarity and, unless silent,
 * stores the car id in the menu at this slot. Refresh reads the slot back from the menu and shows
 * it silently, so a refresh never writes back.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaidBossCarButton : MonoBehaviour
{
    [SerializeField] RaidBossMenu _raidBossMenu = null;
    [SerializeField] CarSelector _carSelector = null;
    [SerializeField] Image _carSprite = null;
    [SerializeField] Text _text = null;
    [SerializeField] Sprite _highlightBorder = null;
    [SerializeField] Sprite _normalRarityBorder = null;
    [SerializeField] Sprite _rareRarityBorder = null;
    [SerializeField] Sprite _legendaryRarityBorder = null;
    [SerializeField, Tooltip("Nth car to play")] int _index = 0;

    CarContentInfoScriptable _carInfo = null;

    public CarContentInfoScriptable Info
    {
        get
        {
            return _carInfo;
        }
    }

    public void OnClick()
    {
        _carSelector.ShowCarSrollSelector(this);
    }

    public void Blink(bool on)
    {
        Image image = GetComponent<Image>();
        // The highlight applies only while no car is set; a filled slot keeps its rarity border.
        if (_carInfo == null)
        {
            image.sprite = on ? _highlightBorder : _normalRarityBorder;
        }
    }

    public void Refresh()
    {
        int carID = _raidBossMenu.CarAt(_index);
        CarContentInfoScriptable carInfo = ResourceManagerMono.Instance.GetCarContentInfo(carID);
        SetCar(carInfo, true);
    }

    public void SetCar(CarContentInfoScriptable carInfo, bool silent = false)
    {
        Image borderSprite = GetComponent<Image>();

        // A null car shows the placeholder text with the normal border and leaves the stored car
        // info as it was.
        if (carInfo == null)
        {
            borderSprite.sprite = _normalRarityBorder;
            _carSprite.gameObject.SetActive(false);
            _text.gameObject.SetActive(true);
            return;
        }

        _carSprite.gameObject.SetActive(true);
        _text.gameObject.SetActive(false);

        _carInfo = carInfo;
        _carSprite.sprite = _carInfo.Thumb;
        switch (_carInfo.Rarity)
        {
            case Rarity.Rare:
                borderSprite.sprite = _rareRarityBorder;
                break;
            case Rarity.Legendary:
                borderSprite.sprite = _legendaryRarityBorder;
                break;
            default: //no cool border
                borderSprite.sprite = _normalRarityBorder;
                break;
        }

        if (!silent)
        {
            _raidBossMenu.SetCar(_index, _carInfo.ID);
        }
    }

}
