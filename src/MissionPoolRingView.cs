/*
 * Builds the ring of mission-pool cards from the player's pools, leaving out those whose level
 * theme is restricted and sorting the rest into a fixed theme order. The ring base class asks for
 * cards by index through ObjectAtIndex, which creates each one the first time and caches it. When
 * an item is selected, the base calls ItemSelected through the listener set in CreateList. That
 * stores CurrentPool, updates the menu title and calls RefreshButtons to choose between the play,
 * unlock and locked-info controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Serializer;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class MissionPoolRingView : RingViewBehavior, RingViewBehavior.Listener
{
	/// <summary>
	/// Debug switch that treats every pool as unlocked in RefreshButtons; CreateList forces it back
	/// to false outside debug builds.
	/// </summary>
	public static bool ALL_POOLS_OPEN = false;
	public GameObject scrollViewItemPrefab;

	private GameObject _currentObject;
	private MissionPoolMenu _menuItem;
	/// <summary>
	/// When false, ChangeUnlockButtonStatus always hides the middle unlock button.
	/// </summary>
	private bool _allowUnlockFromPool;
	private List<MissionPool> _pools = new List<MissionPool>();
	/// <summary>
	/// Cards keyed by their index in _pools, so each index is instantiated at most once.
	/// </summary>
	private Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();

	public MissionPool CurrentPool { get; private set; }

	public override void CreateList()
	{
		// CreateList adds to _pools without clearing it, so pools already in the list stay there.
		foreach (MissionPool m in SingletonBase<PlayerDataManager>.Instance.PlayerData.missionPools)
		{
			if (!SingletonBase<ResourceManagerMono>.Instance.IsRestrictedTheme(m.id.MissionPoolTypeToLevelTheme()))
			{
				_pools.Add(m);
			}
		}

		// sort list
		_pools.Sort(new PredefinedSorter(new List<MissionPoolType>()
		{
			MissionPoolType.ClassicStadium,
			MissionPoolType.SummerStadium,
			MissionPoolType.DinosaursStadium,
			MissionPoolType.AliensStadium,
			MissionPoolType.HalloweenStadium,
			MissionPoolType.ChristmasStadium,
			MissionPoolType.MotordromeStadium,
			MissionPoolType.RobotsStadium,
		}));

		// Every pool is visible at once; the ring does not page through pools.
		itemCount = _pools.Count;
		visibleItemCount = itemCount;
		listener = this;

		if (Debug.isDebugBuild == false)
		{
			ALL_POOLS_OPEN = false;
		}

		_menuItem = FindObjectOfType<MissionPoolMenu>();
	}

	public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
	{
		GameObject cachedItem;
		try
		{
			// A missing key throws, and the catch turns that into null so the card can be built
			// below.
			cachedItem = _itemCache[index];
		}
		catch (KeyNotFoundException)
		{
			cachedItem = null;
		}
		if (cachedItem == null && loadIfNotInCache)
		{
			cachedItem = CreateMissionItem(index);
			_itemCache[index] = cachedItem;
		}

		return cachedItem;
	}

	public override void ObjectHidden(GameObject item)
	{
	}

	private GameObject CreateMissionItem(int index)
	{
		MissionPool pool = _pools[index];
		GameObject missionItem;
		// A pool-specific prefab is loaded from Resources by name; the inspector prefab is used
		// only when the pool names none.
		if (pool.scrollViewItemPrefabName != null)
		{
			missionItem = Instantiate(Resources.Load(pool.scrollViewItemPrefabName)) as GameObject;
		}
		else
		{
			Debug.LogWarning("No scrollview");
			missionItem = Instantiate(scrollViewItemPrefab);
		}

		MissionPoolItem ps = missionItem.GetComponent<MissionPoolItem>();
		// The card's id is its position in the sorted _pools list, matching the cache key.
		ps.id = index;
		ps.pool = pool;
		if (ps.nameText != null)
		{
			ps.nameText.text = SingletonBase<LocalizationManager>.Instance.GetString(pool.nameKey);
		}

		return missionItem;
	}

	public void ItemSelected(GameObject item, RingViewBehavior sender)
	{
		// remove focus from old obj
		if (item == _currentObject)
		{
			return;
		}

		if (_currentObject != null)
		{
			_currentObject.GetComponent<MissionPoolItem>().highlight(false);
		}

		// add focus to new card
		MissionPoolItem newCard = item.GetComponent<MissionPoolItem>();
		newCard.highlight(true);
		_currentObject = item;
		CurrentPool = newCard.pool;
		_menuItem.titleText.text = SingletonBase<LocalizationManager>.Instance.GetString(CurrentPool.nameKey);
		SingletonBase<AudioManager>.Instance.FXPlayOneShot("Wheel of fortune_ver2.1", true);

		// Change the lock/play button
		RefreshButtons(CurrentPool);
	}

	public void RefreshButtons(MissionPool pool)
	{
		// Three states: open (play only), locked and too few keys (locked info with the price),
		// locked and affordable (unlock button with the price). For example, 3 keys against a
		// price of 5 gives the locked-info case.
		if (pool.lockOpened || ALL_POOLS_OPEN)
		{
			ChangePlayButtonStatus(true);
			_menuItem.lockedInfo.SetActive(false);
			ChangeUnlockButtonStatus(false);
		}
		else
		{
			if (SingletonBase<PlayerDataManager>.Instance.PlayerData.keys < pool.unlockPrice)
			{
				_menuItem.lockedInfo.SetActive(true);
				_menuItem.unlockPriceLabel.text = pool.unlockPrice.ToString();
				ChangePlayButtonStatus(false);
				ChangeUnlockButtonStatus(false);
			}
			else
			{
				ChangeUnlockButtonStatus(true);
				_menuItem.unlockButtonPriceLabel.text = pool.unlockPrice.ToString();
				_menuItem.lockedInfo.SetActive(false);
				ChangePlayButtonStatus(false);
			}
		}
	}

	public void ChangePlayButtonStatus(bool status)
	{
		_menuItem.playButton.gameObject.SetActive(status);
		_menuItem.playButton.interactable = status;
		_menuItem.playButtonMiddle.gameObject.SetActive(status);
	}

	public void ChangeUnlockButtonStatus(bool status)
	{
		_menuItem.unlockButton.gameObject.SetActive(status);
		if (_allowUnlockFromPool)
			_menuItem.unlockButtonMiddle.gameObject.SetActive(status);
		else
			_menuItem.unlockButtonMiddle.gameObject.SetActive(false);
	}

	public override void AfterStart()
	{
		// -1 is not a valid index, so moving to item 0 never counts as staying on the previous
		// item.
		_previousItem = -1;
		CurrentItem = 0;
	}

	/// <summary>
	/// Orders pools by where their id appears in the given list. IndexOf returns -1 for an id that
	/// is not listed, so such pools sort ahead of all listed ones.
	/// </summary>
	private class PredefinedSorter : IComparer<MissionPool>
	{

		IList<MissionPoolType> orderList;

		public PredefinedSorter(IList<MissionPoolType> otherList)
		{
			this.orderList = otherList;
		}

		public int Compare(MissionPool a, MissionPool b)
		{
			// Both indexes are small list positions, so the subtraction cannot overflow; its sign
			// alone sets the order.
			return orderList.IndexOf(a.id) - orderList.IndexOf(b.id);
		}
	}
}
