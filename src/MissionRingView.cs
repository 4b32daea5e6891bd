/*
 * Shows the missions of the GameManager's current pool as a ring of cards and lays out the ring
 * from the pool size. OnEnable rebuilds the list only when the pool has changed, then selects and
 * scrolls to a starting mission. Cards are created lazily in ObjectAtIndex and cached by index. A
 * cached card is restyled for normal or hardcore mode only while it is named "notUpdated", which
 * RefreshCardsWithoutMovingToBeginning sets, or while ALL_MISSIONS_OPEN is on. Selecting a card
 * passes its mission to MissionManager and turns the play button on or off according to the lock
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using Serializer;
using UnityEngine;
using UnityEngine.UI;

public class MissionRingView : RingViewBehavior, RingViewBehavior.Listener
{
	/// <summary>
	/// Debug switch that unlocks every card; CreateMissionList clears it outside debug builds.
	/// </summary>
	public static bool ALL_MISSIONS_OPEN = false;
	/// <summary>
	/// Upper bound on visibleItemCount, which the ring spacing is derived from.
	/// </summary>
	public int maxVisibleItems;
	public GameObject scrollViewItemPrefab;
	public GameObject comingSoonItemPrefab;
	public UnityEngine.UI.Button playMissionButton;

	private MissionPool _pool;
	private GameObject _currentObject;
	private const bool SHOW_COMING_SOON_CARD = false;

	/// <summary>
	/// Selects whether cards show each mission's HardcoreVersion and whether locking uses
	/// hardcoreMissionsUnlocked instead of missionsUnlocked.
	/// </summary>
	public bool hardcoreMissionsOn = false;

	public CoinUpdater keyUpdater;

	/// <summary>
	/// Cards keyed by mission index; cleared whenever the pool or the card set is rebuilt.
	/// </summary>
	private Dictionary<int, GameObject> _itemCache = new Dictionary<int, GameObject>();

	#region main methods

	public void OnEnable()
	{
		CreateMissionList();
		AfterStart();
	}

	private void CreateMissionList()
	{
		// Returning here when the pool is unchanged keeps the existing cards, cache and hardcore
		// mode across re-enables.
		if (SingletonBase<GameManager>.Instance.CurrentMissionPool == _pool)
		{
			return;
		}

		hardcoreMissionsOn = false;
		_pool = SingletonBase<GameManager>.Instance.CurrentMissionPool;

		// The card prefab comes from the pool's cardName and replaces any prefab set in the
		// inspector.
		scrollViewItemPrefab = Resources.Load("Menus/Card" + _pool.cardName) as GameObject;

		itemCount = _pool.missions.Count;

		if (itemCount > maxVisibleItems)
		{
			visibleItemCount = maxVisibleItems;
		}
		else
		{
			visibleItemCount = itemCount;
		}

		// The cache and the child cards of the previous pool are dropped together, so no index
		// still points at an old pool's card.
		_itemCache.Clear();
		for (int i = this.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(this.transform.GetChild(i).gameObject);
		}
		if (UnityEngine.Debug.isDebugBuild == false)
		{
			ALL_MISSIONS_OPEN = false;
		}
		// Spacing is the chord for one slot of the ring. With ringWidth 1000 and 6 visible items:
		// sin(2π/6)·500 ≈ 433, spring ≈ 303, and 10 missions give a full length of 9·433 = 3897, a
		// scroll range of 303 to 4200 and a visible distance of 3·433 = 1299. With 0 visible
		// items, as for an empty pool, the division gives infinity and these values become NaN.
		_distanceBetweenItems = Mathf.Sin((2 * Mathf.PI) / visibleItemCount) * (ringWidth / 2);
		_springLength = _distanceBetweenItems * 0.7f;
		_fullScrollingLength = (itemCount - 1) * _distanceBetweenItems;
		_scrollMinPosition = _springLength;
		_scrollMaxPosition = _fullScrollingLength + _springLength;
		_distanceItemVisible = ((float)visibleItemCount / 2f) * _distanceBetweenItems;
	}

	public override void AfterStart()
	{
		SetPositionToLatestMission();
		MoveToLastOpenMission();
	}

	public override void CreateList()
	{
		CreateMissionList();
		// The listener is assigned here and not in OnEnable, so ItemSelected callbacks depend on
		// CreateList having run.
		listener = this;
	}

	public override GameObject ObjectAtIndex(int index, bool loadIfNotInCache)
	{
		GameObject cachedItem;
		try
		{
			cachedItem = _itemCache[index];
		}
		catch (KeyNotFoundException)
		{
			cachedItem = null;
		}
		if (cachedItem == null && loadIfNotInCache)
		{
			cachedItem = CreateMissionItem(index);
			// CreateMissionItem returns null only for an index past the last mission, which gets a
			// coming-soon card here.
			if (cachedItem == null)
			{
				cachedItem = CreateComingSoonCard();
			}

			_itemCache[index] = cachedItem;
		}
		if (cachedItem != null && (cachedItem.name == "notUpdated" || ALL_MISSIONS_OPEN))
		{
			// Renaming to "updated" makes the restyle below run once per refresh, except while
			// ALL_MISSIONS_OPEN forces it on every lookup.
			cachedItem.name = "updated";
			if ((cachedItem != null) && (hardcoreMissionsOn == true))
			{
				MissionItem scrollable = cachedItem.GetComponent<MissionItem>();
				scrollable.mission = _pool.missions[index].HardcoreVersion;
				// With hardcoreMissionsUnlocked = 2, indexes 0 and 1 are open and index 2 onward
				// is locked.
				scrollable.locked = (index >= _pool.hardcoreMissionsUnlocked) && (ALL_MISSIONS_OPEN == false);

				if ((scrollable.normalCardBase != null) && (scrollable.hcCardBase != null))
				{
					scrollable.normalCardBase.SetActive(false);
					scrollable.hcCardBase.SetActive(true);
				}
				if ((scrollable.hcGiftBaseSprite != null) && (scrollable.giftBase != null))
				{
					scrollable.giftBase.GetComponent<Image>().sprite = scrollable.hcGiftBaseSprite;
				}
				if ((scrollable.hcKeyBaseSprite != null) && (scrollable.keyBase != null))
				{
					scrollable.keyBase.GetComponent<Image>().sprite = scrollable.hcKeyBaseSprite;
				}

				scrollable.ResetCardInfo();
			}
			else if ((cachedItem != null) && (hardcoreMissionsOn == false))
			{
				MissionItem scrollable = cachedItem.GetComponent<MissionItem>();
				scrollable.mission = _pool.missions[index];
				scrollable.locked = (index >= _pool.missionsUnlocked) && (ALL_MISSIONS_OPEN == false);
				if ((scrollable.normalCardBase != null) && (scrollable.hcCardBase != null))
				{
					scrollable.normalCardBase.SetActive(true);
					scrollable.hcCardBase.SetActive(false);
				}
				if ((scrollable.normalGiftBaseSprite != null) && (scrollable.giftBase != null))
				{
					scrollable.giftBase.GetComponent<Image>().sprite = scrollable.normalGiftBaseSprite;
				}
				if ((scrollable.normalKeyBaseSprite != null) && (scrollable.keyBase != null))
				{
					scrollable.keyBase.GetComponent<Image>().sprite = scrollable.normalKeyBaseSprite;
				}
				scrollable.ResetCardInfo();
			}
		}

		return cachedItem;
	}

	public override void ObjectHidden(GameObject item)
	{
	}

	private GameObject CreateComingSoonCard()
	{
		// A placeholder card with no mission and staticContent set, kept apart from the numbered
		// mission cards.
		GameObject missionItem = Instantiate(comingSoonItemPrefab);
		MissionItem mi = missionItem.GetComponent<MissionItem>();
		mi.mission = null;
		mi.ResetCardInfo();
		mi.staticContent = true;
		mi.playMissionButton = playMissionButton;

		return missionItem;
	}

	private GameObject CreateMissionItem(int index)
	{
		// need to check if new item after 'coming soon'
		// we don't want a new card - return blank
		if (_pool.missions.Count <= index)
		{
			return null;
		}

		GameObject missionItem = Instantiate(scrollViewItemPrefab);
		MissionItem mi = missionItem.GetComponent<MissionItem>();
		mi.id = index;
		mi.mission = _pool.missions[index];
		mi.locked = (index >= _pool.missionsUnlocked) && (ALL_MISSIONS_OPEN == false);
		mi.ResetCardInfo();

		if (mi.indexText != null)
		{
			// The label counts from 1, so index 0 is shown as "1".
			mi.indexText.text = (index + 1).ToString();
		}
		mi.playMissionButton = playMissionButton;

		return missionItem;
	}

	public void ItemSelected(GameObject item, RingViewBehavior sender)
	{
		// Remove focus from the old item
		if (item == _currentObject)
		{
			return;
		}

		if (_currentObject != null)
		{
			_currentObject.GetComponent<MissionItem>().Highlight(false);
		}

		// Add focus to the new item
		MissionItem mi = item.GetComponent<MissionItem>();
		mi.Highlight(true);

		// set mission in Mission Manager
		SingletonBase<MissionManager>.Instance.SetUp(mi.mission);
		_currentObject = item;

		// check if mission is locked...
		if (mi.mission != null && !mi.locked)
		{
			playMissionButton.interactable = true;
			SingletonBase<AudioManager>.Instance.FXPlayOneShot("Wheel of fortune_ver2.1", true);
		}
		else
		{
			playMissionButton.interactable = false;
			SingletonBase<AudioManager>.Instance.FXPlayOneShot("Wheel of fortune_ver2.1", true);
		}
	}

	public void SetPositionToLatestMission()
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		// With no mission, or a superstar mission, the pool's first mission is set up, so the
		// checks below always have a mission from this pool to look at.
		if (SingletonBase<MissionManager>.Instance.Mission == null || SingletonBase<MissionManager>.Instance.Mission.IsSuperstarMission)
		{
			SingletonBase<MissionManager>.Instance.SetUp(_pool.missions[0]);
		}

		// After a completed mission from this pool, the scan finds its index. A match on a
		// hardcore version also switches the ring to hardcore mode. If nothing matches, the index
		// ends at the mission count.
		if (SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.Mission.MissionPoolType == _pool.id && SingletonBase<MissionManager>.Instance.IsCurrentlyComplete())
		{
			int latestMissionIndex = 0;
			foreach (RuntimeMission m in _pool.missions)
			{
				if (m.MissionID == SingletonBase<MissionManager>.Instance.Mission.MissionID)
				{
					break;
				}
				else if (m.HardcoreVersion != null && m.HardcoreVersion.MissionID == SingletonBase<MissionManager>.Instance.Mission.MissionID)
				{
					hardcoreMissionsOn = true;
					RefreshCardsWithoutMovingToBeginning();
					break;
				}
				latestMissionIndex++;
			}

			_previousItem = -1;
			CurrentItem = latestMissionIndex;

			float targetItemSpringLoadTime = 1.5f;

			// animate key if first completion
			if (SingletonBase<MissionManager>.Instance.FirstCompletion)
			{
				MissionItem missionItem = ObjectAtIndex(latestMissionIndex, true).GetComponent<MissionItem>();
				keyUpdater.runGetAnimation(missionItem.key.GetComponent<RectTransform>().position);
				// A first completion plays the key animation and lengthens the spring-load time
				// from 1.5 to 3 seconds.
				targetItemSpringLoadTime = 3f;
			}

			// move to the item after the one just completed
			int nextItemIndex = latestMissionIndex + 1;
			// The move wraps to the start: with 10 missions, completing index 9 moves to index 0.
			if (nextItemIndex >= _pool.missions.Count)
			{
				nextItemIndex = 0;
			}

			GoToItemAfterTime(nextItemIndex, 0.4f, targetItemSpringLoadTime);
		}
		else
		{
			// highest mission unlocked
			int lastUnlockedMissionIndex = _pool.missionsUnlocked - 1;
			if (_pool.missionsUnlocked > _pool.missions.Count)
			{
				lastUnlockedMissionIndex = 0;
			}

			_previousItem = -1;
			CurrentItem = lastUnlockedMissionIndex;
		}
	}

	public void RefreshCards()
	{
		foreach (Transform childTransform in this.transform)
		{
			Destroy(childTransform.gameObject);
		}

		_itemCache.Clear();

		_previousItem = -1;
		// Lands one before the last unlocked mission; with 5 unlocked that is index 3.
		CurrentItem = _pool.missionsUnlocked - 2;
	}

	public void RefreshCardsWithoutMovingToBeginning()
	{
		_previousItem = -1;
		_currentObject = null;
		// Setting CurrentItem to itself after _previousItem = -1 makes the current position apply
		// again without scrolling elsewhere.
		CurrentItem = CurrentItem;

		// Refresh the scroll items
		foreach (KeyValuePair<int, GameObject> entry in _itemCache)
		{
			// Tagging every cached card "notUpdated" makes ObjectAtIndex restyle it for the
			// current mode on its next lookup.
			entry.Value.name = "notUpdated";
		}

		MissionItem mi = _currentObject.GetComponent<MissionItem>();
		// check if mission is locked...
		if (mi.mission != null && !mi.locked)
		{
			playMissionButton.interactable = true;
		}
		else
		{
			playMissionButton.interactable = false;
		}
	}

	public void MoveToLastOpenMission()
	{
		// Scrolls to the last open card of whichever set is shown, normal or hardcore.
		if (!hardcoreMissionsOn)
		{
			GoToItem(_pool.missionsUnlocked - 1, 1f);
		}
		else
		{
			GoToItem(_pool.hardcoreMissionsUnlocked - 1, 1f);
		}
	}
}
#endregion
