/*
 * Fills the collection counters with "owned/total" text for cars, helmets and arenas each time the
 * object is enabled.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;

public class CounterUpdater : MonoBehaviour {

	public Text carsTotalText;
	public Text levelsTotalText;
	public Text helmetsTotalText;
	public Text helmetsTotalText2;
	
	void OnEnable()
	{
		UpdateCounters ();
	}

	public void UpdateCounters ()
	{
		var gameManager = GameManager.Instance;
		// Each counter covers Common, Rare and Legendary items together.
		carsTotalText.text = GetContentItemString (Utils.ItemType.Car);
		helmetsTotalText.text = GetContentItemString (Utils.ItemType.Helmet);
		// The second helmet label mirrors the first.
		helmetsTotalText2.text = helmetsTotalText.text;
		levelsTotalText.text = GetContentItemString (Utils.ItemType.Level);
	}


	private string GetContentItemString(Utils.ItemType itemType)
	{
		var gameManager = GameManager.Instance;
		var rarities = new Rarity[]{Rarity.Common, Rarity.Rare, Rarity.Legendary};
		StringBuilder ret = new StringBuilder();
		int playersCount = 0;
		int totalCount = 0;

		// An item type outside these cases leaves both counts at 0 and gives "0/0".
		switch (itemType)
		{
		case Utils.ItemType.Car :
			playersCount = PlayerDataManager.Instance.GetPlayersCarCount(rarities);
			totalCount = ResourceManagerMono.Instance.TotalCarCount (rarities);
			break;
		case Utils.ItemType.Helmet :
			playersCount = PlayerDataManager.Instance.GetPlayersHelmetCount(rarities);
			totalCount = ResourceManagerMono.Instance.TotalHelmetCount (rarities);
			break;
		case Utils.ItemType.Level :
            playersCount = PlayerDataManager.Instance.GetPlayersArenaCount(rarities);
            totalCount = ResourceManagerMono.Instance.TotalArenaCount (rarities);
			break;
		}

		// For example, 3 owned out of 12 gives "3/12".
		ret.Append(playersCount.ToString());
		ret.Append("/");
		ret.Append(totalCount.ToString());
		return ret.ToString();
	}
}
