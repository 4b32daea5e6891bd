/*
 * Drives the raid boss loot chest through three states read from RaidBossInfo: locked until the
 * event is completed, unlocked but unopened, and collected. OpenLootBox grants the coins and
 * items, saves, and marks the loot collected. It then plays a delayed opening: a shake,
 * explosions, reward dialogs and flying coins, and finally a Refresh that hides the panel. Items
 * are added only when the player lacks them, so granting them again from Refresh adds no
 * duplicates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class RaidBossLootPanel : MonoBehaviour
{
    [SerializeField] ParticleSystem[] _explosionParticles = null;
    [SerializeField] ParticleSystem[] _lockParticles = null;
    [SerializeField] ParticleSystem _highlightParticles = null;
    [SerializeField] Image _chestImage = null;
    [SerializeField] Image _lockImage = null;
    [SerializeField] Text _text = null;

    public void Refresh()
    {
        RaidBossInfo info = PlayerDataManager.Instance.RaidBossInfo;

        if (!info.EventCompleted)
        {
            _text.text = LocalizationManager.Instance.GetString("defeat_all_phases_to_open");
        }

        // Unlocked but unopened: the lock breaks and the text invites the player to open the
        // chest.
        if (info.EventCompleted && !info.LootCollected)
        {
            foreach (ParticleSystem particle in _lockParticles)
            {
                particle.Play();
            }
            _text.text = LocalizationManager.Instance.GetString("you_win_open_your_reward");
            _lockImage.gameObject.SetActive(false);
        }

        // Once the loot is collected the panel hides itself and grants the items again, which adds
        // only the ones still missing.
        if (info.EventCompleted && info.LootCollected)
        {
            _lockImage.gameObject.SetActive(false);
            _chestImage.gameObject.SetActive(false);
            _text.gameObject.SetActive(false);
            gameObject.SetActive(false);
            GiveItemRewards(info);
        }
    }

    public void OpenLootBox()
    {
        RaidBossInfo info = PlayerDataManager.Instance.RaidBossInfo;
        PlayerDataManager.Instance.PlayerData.AddCoins(info.LootCoins, Utils.CoinSinkOrSource.BossRaidReward);
        GiveItemRewards(info);
        PlayerDataManager.Instance.SaveGame();
        info.LootCollected = true;
        StartCoroutine(DelayedOpen(info));
    }

    IEnumerator DelayedOpen(RaidBossInfo info)
    {
        yield return null;
        yield return null;
        _highlightParticles.Stop();
        Coroutine shake = StartCoroutine(ShakeBox());
        yield return new WaitForSeconds(0.75f);
        // Stopping the shake can leave the chest one step off its position, but it is hidden right
        // after.
        StopCoroutine(shake);
        foreach (ParticleSystem particle in _explosionParticles)
        {
            particle.Play();
        }
        _lockImage.gameObject.SetActive(false);
        _chestImage.gameObject.SetActive(false);
        // The car dialog is queued before the helmet dialog, and an id of zero or less queues no
        // dialog.
        if (info.LootCar > 0)
        {
            ShowRewardPopUp(Utils.ItemType.Car, info.LootCar);
        }
        if (info.LootHelmet > 0)
        {
            ShowRewardPopUp(Utils.ItemType.Helmet, info.LootHelmet);
        }
        GameManager.Instance.PlayFlyingCoins(info.LootCoins, true);
        // After 2 seconds, Refresh runs with the loot collected, which hides the whole panel.
        yield return new WaitForSeconds(2);
        Refresh();
    }

    private void GiveItemRewards(RaidBossInfo info)
    {
        if (info.LootCar > 0)
        {
            if (!PlayerDataManager.Instance.PlayerHasCar(info.LootCar))
            {
                PlayerDataManager.Instance.AddCarToPlayer(info.LootCar);
            }
        }

        if (info.LootHelmet > 0)
        {
            if (!PlayerDataManager.Instance.PlayerHasHelmet(info.LootHelmet))
            {
                PlayerDataManager.Instance.AddHelmetToPlayer(info.LootHelmet, "RaidBossReward");
            }
        }

    }

    /// <summary>
    /// Each four-frame cycle moves the chest on x by +0.33, -0.33, -0.33 and +0.33. Its offset runs
    /// 0.33, 0, -0.33, 0, returning to the start.
    /// </summary>
    IEnumerator ShakeBox()
    {
        float delta = 0.33f;

        while (true)
        {
            _chestImage.transform.position += new Vector3(delta, 0, 0);
            yield return null;
            _chestImage.transform.position += new Vector3(-delta, 0, 0);
            yield return null;
            _chestImage.transform.position += new Vector3(-delta, 0, 0);
            yield return null;
            _chestImage.transform.position += new Vector3(delta, 0, 0);
            yield return null;
        }
    }

    public void StartHighlightParticles()
    {
        _highlightParticles.Play();
    }

    private void ShowRewardPopUp(Utils.ItemType itemType, int id)
    {
        // only fire when the managers are present
        if (DADialogManager.Instance != null && LocalizationManager.Instance != null)
        {
            BoughtItemDialog dialog = (BoughtItemDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.BoughtItemDialog);
            string newItemText = LocalizeditemType(itemType);
            dialog.SetUp(newItemText, ResourceManagerMono.Instance.GetContentInfoForItem(itemType, id), ResourceManagerMono.Instance.GetBlueItemThumb(itemType, id));
            DADialogManager.Instance.QueueDialogue(dialog);
        }
    }

    private string LocalizeditemType(Utils.ItemType itemType)
    {
        switch (itemType)
        {
            case Utils.ItemType.Car:
                return LocalizationManager.Instance.GetFormattedString("new_x", "vehicle");
            case Utils.ItemType.Helmet:
                return LocalizationManager.Instance.GetFormattedString("new_x", "helmet");
            case Utils.ItemType.Level:
                return LocalizationManager.Instance.GetFormattedString("new_x", "arena");
        }

        // Item types other than Car, Helmet and Level get an empty label.
        return string.Empty;
    }

}
