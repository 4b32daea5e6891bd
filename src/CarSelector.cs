/*
 * Lets the player pick a car for one raid boss slot. ShowCarSrollSelector stores the
 * RaidBossCarButton that opened it and previews that slot's car. SetCar validates an id and pushes
 * it to that button and to the preview. OnClickClose hides everything and drops the stored button,
 * so SetCar belongs between an open and a close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CarSelector : MonoBehaviour
{
    [SerializeField] private GameObject _carScrollSelector = null;
    [SerializeField] private CarPreview _carPreview = null;
    [SerializeField] private Text _carName = null;

    private RaidBossCarButton _target = null;
    /// <summary>
    /// Assigned only when the selector is opened, so Instance is null until the first open.
    /// </summary>
    private static CarSelector _instance = null;

    public static CarSelector Instance
    {
        get
        {
            return _instance;
        }
    }

    public void ShowCarSrollSelector(RaidBossCarButton source)
    {
        _instance = this;
        _carScrollSelector.SetActive(true);
        if (source.Info != null)
        {
            _carPreview.SetCar(source.Info);
            _carName.text = LocalizationManager.Instance.GetString(source.Info.LocalizationKey);
            StartCoroutine(WaitForFrame(source));
        }
        _target = source;
    }

    IEnumerator WaitForFrame(RaidBossCarButton source)
    {
        yield return new WaitForEndOfFrame();
        _carScrollSelector.GetComponentInChildren<DualCarScrollView>().Select(source.Info);
    }

    public void SetCar(int id)
    {
        // An id of 0 means a random open car; the integer Random.Range excludes its upper bound,
        // so the index stays below the count.
        if (id == 0)
        {
            int[] openCarIds = new int[PlayerDataManager.Instance.PlayerData.openCarIds.Count];
            PlayerDataManager.Instance.PlayerData.openCarIds.CopyTo(openCarIds);

            int index = Random.Range(0, PlayerDataManager.Instance.PlayerData.openCarIds.Count);
            id = openCarIds[index];
        }

        CarContentInfoScriptable carInfo = ResourceManagerMono.Instance.GetCarContentInfo(id);
        bool playerHasCarAlready = false;

        // A car already in any boss slot is rejected, as is an unowned or unknown id. For example,
        // with boss cars {5, 7}, choosing 7 changes nothing.
        for (int i = 0; i < PlayerDataManager.Instance.GetBossCars().Length; i++)
        {
            if (PlayerDataManager.Instance.GetBossCars()[i] == id)
            {
                playerHasCarAlready = true;
            }
        }

        if (carInfo != null && carInfo.IsOwned && !playerHasCarAlready)
        {
            _target.SetCar(carInfo);
            _carPreview.SetCar(carInfo);
            _carName.text = LocalizationManager.Instance.GetString(carInfo.LocalizationKey);
        }
    }

    public void OnClickClose()
    {
        _carScrollSelector.SetActive(false);
        _carPreview.Clear();
        _target = null;
    }

}
