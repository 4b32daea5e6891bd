/*
 * Fills the reward panel counter. For an item it shows the matching icon and an "owned/total"
 * count one lower than the real one, then switches to the real count after one second. For bolts
 * it shows the current balance, waits 1.7 s, rolls the number up by the reward in 50 steps, and
 * ends on the balance plus the reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class fillInventoryPanelData : MonoBehaviour
{
    public Text counterText;

    public Image helmet;
    public Image car;
    public Image arena;
    public Image bolt;

    private string _completeText;

    public void fillInfo(Utils.ItemType itemType, bool addItem = false, int bolts = 0)
    {
        helmet.gameObject.SetActive(false);
        car.gameObject.SetActive(false);
        arena.gameObject.SetActive(false);
        bolt.gameObject.SetActive(false);

        if (addItem)
        {
            counterText.text = GetContentItemString(itemType, addItem);

            switch (itemType)
            {
                case Utils.ItemType.Car:
                    car.gameObject.SetActive(true);
                    break;
                case Utils.ItemType.Helmet:
                    helmet.gameObject.SetActive(true);
                    break;
                case Utils.ItemType.Level:
                    arena.gameObject.SetActive(true);
                    break;
            }

            // Called by method name, so renaming updateCounter breaks this call.
            Invoke("updateCounter", 1.0f);
        }
        else
        {
            bolt.gameObject.SetActive(true);
            var gameManager = GameManager.Instance;
            var playerDataManager = PlayerDataManager.Instance;

            int counter = playerDataManager.GetBoltsCount();

            counterText.text = (counter).ToString() + "";

            StartCoroutine(rollCounter(counter, bolts));
        }
    }

    System.Collections.IEnumerator rollCounter(float current, float reward)
    {
        yield return new WaitForSeconds(1.7f);

        // Fifty steps 0.05 s apart take about 2.5 s; 100 bolts with a reward of 50 show 101, 102 …
        // 150.
        float addition = reward / 50.0f;
        for (int i = 0; i < 50; ++i)
        {
            current += addition;
            counterText.text = ((int)current).ToString() + "";

            yield return new WaitForSeconds(0.05f);
        }

        var gameManager = GameManager.Instance;
        // Replaces the rolled value with the exact end value, free of float rounding.
        counterText.text = (PlayerDataManager.Instance.GetBoltsCount() + reward).ToString() + "";
    }

    void updateCounter()
    {
        counterText.text = _completeText;
    }

    private string GetContentItemString(Utils.ItemType itemType, bool addItem = false)
    {
        var gameManager = GameManager.Instance;
        // Totals count items unlocked by the slot machine, while owned counts use Common, Rare and
        // Legendary.
        var rarities = new Utils.UnlockedBy[] { Utils.UnlockedBy.SlotMachine };
        var ret = new System.Text.StringBuilder();
        int playersCount = 0;
        int totalCount = 0;

        switch (itemType)
        {
            case Utils.ItemType.Car:
                playersCount = PlayerDataManager.Instance.GetPlayersCarCount(new Rarity[] { Rarity.Common, Rarity.Rare, Rarity.Legendary });
                totalCount = ResourceManagerMono.Instance.TotalCarCount(rarities);
                break;
            case Utils.ItemType.Helmet:
                playersCount = PlayerDataManager.Instance.GetPlayersHelmetCount(new Rarity[] { Rarity.Common, Rarity.Rare, Rarity.Legendary });
                totalCount = ResourceManagerMono.Instance.TotalHelmetCount(rarities);
                break;
            case Utils.ItemType.Level:
                playersCount = PlayerDataManager.Instance.GetPlayersArenaCount(new Rarity[] { Rarity.Common, Rarity.Rare, Rarity.Legendary });
                totalCount = ResourceManagerMono.Instance.TotalArenaCount(rarities);
                break;
        }

        // Stored before the decrement and shown later by updateCounter.
        _completeText = playersCount.ToString() + "/" + totalCount.ToString();

        if (addItem)
        {
            // Owning 5 of 20 shows 4/20 first, then 5/20 after one second.
            playersCount--;
        }

        ret.Append(playersCount.ToString());
        ret.Append("/");
        ret.Append(totalCount.ToString());
        return ret.ToString();
    }
}
