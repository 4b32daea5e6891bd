/*
 * Tests three calendar flows of the menu: superstar daily missions, the ticket-based event stadium
 * and the raid boss hunt. Each test first calls StartMenu, which loads the menu with month layouts
 * built by Month from Template assets and then fixes the clock to Today. It then puts popup
 * prefabs and hidden screens into the handler's fields and opens the screen from the mode
 * selection menu. Buttons are driven through Click, the screens' public handlers and Press, and
 * the test checks slot states, currencies and the saved data. LoadGame checks that results were
 * written to the save.
 */
using System;
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

public class CalendarTests : GameTest
{
	static readonly DateTime Today = new DateTime(2024, 3, 3, 10, 0, 0);
	/// <summary>
	/// Looked up again on each use, so it always gives the handler of the scene currently loaded.
	/// </summary>
	static MenuHandler Handler { get { return UnityEngine.Object.FindObjectOfType<MenuHandler>(); } }

	[Fact]
	public void SuperstarCalendarGivesEachDayItsMissionAndAnAdUnlocksALockedPastDay()
	{
		// Month(null, star) leaves the 1st without a template and puts star_day on the 2nd. With
		// Today on the 3rd, the five slots come out as two locked past days, today open and two
		// disabled future days.
		StartMenu(calendar: Month(null, Template(0, "star_day", Rarity.Rare)));
		ModeSelectionMenu modes = Modes();
		Handler.unlockDailyMissionPrefab = PopupPrefab("UnlockDailyMission");
		CalendarController calendar = Calendar<SuperstarStadiumMenu, DACalendarSlot>(CalendarType.SuperStar, 5);
		Handler.superstarStadiumMenuObj = calendar.transform.parent.gameObject;

		modes.OnClickSuperstarStadium();
		DACalendarSlot[] slots = calendar.GetComponentsInChildren<DACalendarSlot>();
		Assert.Equal(new[] { DailyMissionStatus.Locked, DailyMissionStatus.Locked, DailyMissionStatus.Open, DailyMissionStatus.Disabled, DailyMissionStatus.Disabled }, slots.Select(s => s.DailyMissionStatus));
		Assert.Same(slots[2], calendar.SelectedDASlot);
		Assert.Equal(Today.Date, Data.superstarStadiumLastVisitDate.Date);

		DateTime day1 = Today.Date.AddDays(-2), day2 = Today.Date.AddDays(-1);
		RuntimeMission star = MissionManager.Instance.GetDailyMission(day2);
		Assert.Equal("star_day", star.MissionName);
		Assert.False(star.IsGeneratedMission);
		// Daily mission IDs count days from the base date plus 10000, so the ID comes from the
		// date and not from the template's 0. The generated day before it is one lower.
		Assert.Equal(10000 + (day2 - new DateTime(2016, 4, 26)).Days, star.MissionID);
		RuntimeMission generated = MissionManager.Instance.GetDailyMission(day1);
		Assert.True(generated.IsGeneratedMission);
		Assert.Equal(star.MissionID - 1, generated.MissionID);
		Assert.Equal(GameMode.Classic, generated.GameMode);
		Assert.Equal(new[] { CarID.monster }, generated.CarPoolP1);

		// A locked past day offers the unlock popup, and its second button unlocks it. Only that
		// day's ID is stored, not the generated day's.
		Click(slots[1]);
		Assert.StartsWith("UnlockDailyMission", Press(2));
		Engine.Frames(5);
		Assert.Contains(star.MissionID, Data.unlockedDailyMissions);
		Assert.DoesNotContain(generated.MissionID, Data.unlockedDailyMissions);
		Assert.Equal(DailyMissionStatus.Open, slots[1].DailyMissionStatus);
		Assert.Same(star, calendar.dailyMissionCard.Mission);
		Assert.Equal(day2, GameManager.Instance.SelectedDailyMission);

		// Reading the save back and refreshing shows the unlock was saved, and that it is the only
		// one.
		PlayerDataManager.Instance.LoadGame();
		calendar.RefreshCalendar();
		Assert.Equal(DailyMissionStatus.Open, slots[1].DailyMissionStatus);
		Assert.Equal(DailyMissionStatus.Locked, slots[0].DailyMissionStatus);

		Click(slots[2]);
		// Playing today's open mission also records its ID among the unlocked ones.
		calendar.dailyMissionCard.PlayMission();
		Assert.Contains(MissionManager.Instance.GetDailyMission(Today.Date).MissionID, Data.unlockedDailyMissions);
	}

	[Fact]
	public void EventStadiumGrantsTheMonthsTicketsAndTicketsOpenADayOrTheTicketPackIsOffered()
	{
		MissionTemplate[] days = new MissionTemplate[10];
		days[1] = Template(0, "event_past", Rarity.Common);
		days[9] = Template(0, "event_future", Rarity.Common);
		StartMenu(events: Month(days));
		ModeSelectionMenu modes = Modes();
		// Five numbered info popup fields, filled by name.
		for (int i = 1; i <= 5; i++) Set(Handler, "eventCalendarInfoPopup" + i, PopupPrefab("EventInfo"));
		Handler.unlockEventMissionPopup = PopupPrefab("UnlockEventMission");
		Handler.eventCurrencyIapPopupPrefab = PopupPrefab("TicketIap");
		CalendarController calendar = Calendar<CalendarMenu, DAEventCalendarSlot>(CalendarType.Event, 10);
		Handler.eventCalendarObj = calendar.transform.parent.gameObject;

		// Opening the stadium grants the month's 12 tickets and moves the next grant to the first
		// of the following month. The five info popups then come up one after another, each closed
		// with its first button.
		modes.OnClickEventStadium();
		Assert.Equal(12, Data.eventCurrency);
		Assert.Equal(new DateTime(2024, 4, 1), PlayerDataManager.Instance.GetEventInitialTicketsAvailableTime());
		for (int i = 0; i < 5; i++) Assert.StartsWith("EventInfo", Press(1));
		DAEventCalendarSlot[] slots = calendar.GetComponentsInChildren<DAEventCalendarSlot>();
		Assert.Equal(DailyMissionStatus.Locked, slots[1].DailyMissionStatus);
		// Day 1 has no template, so its slot's image is made transparent.
		Assert.Equal(Color.clear, slots[0].GetComponent<Image>().color);

		// Event mission IDs use the same day count, starting from 50000.
		int pastId = 50000 + (Today.Date.AddDays(-1) - new DateTime(2016, 4, 26)).Days;
		Click(slots[1]);
		Assert.StartsWith("UnlockEventMission", Press(2));
		// Unlocking a past day costs 4 tickets.
		Assert.Equal(12 - 4, Data.eventCurrency);
		Assert.Contains(pastId, Data.unlockedEventMissions);
		Assert.Equal(DailyMissionStatus.Open, slots[1].DailyMissionStatus);
		Assert.Equal("event_past", calendar.dailyMissionCard.Mission.MissionName);

		// A future day is not opened with tickets: the ticket pack is offered instead. Its second
		// button changes neither the tickets nor the unlocks.
		Click(slots[9]);
		Assert.StartsWith("TicketIap", Press(2));
		Assert.Equal(8, Data.eventCurrency);
		Assert.Single(Data.unlockedEventMissions);
		Assert.Equal(DailyMissionStatus.Locked, slots[9].DailyMissionStatus);
	}

	[Fact]
	public void RaidBossHuntSpendsTicketsAndEachDefeatPaysTheStageAndAdvancesUntilTheEventIsCompleted()
	{
		// Four stages with IDs from 30001 and coin rewards of 100, 200, 300 and 400.
		MissionTemplate[] stages = Enumerable.Range(0, 4).Select(i => Template(30001 + i, "boss_" + i, Rarity.Common, 100 * (i + 1))).ToArray();
		foreach (MissionTemplate stage in stages) Set(stage, "gameMode", GameMode.RaidBoss);
		StartMenu(boss: Month(stages));
		ModeSelectionMenu modes = Modes();
		foreach (string field in new[] { "raidBossTutorialPopup1Prefab", "raidBossTutorialPopup2Prefab", "giveTicketsPopup" })
			Set(Handler, field, PopupPrefab("RaidInfo"));
		Handler.eventCurrencyIapPopupPrefab = PopupPrefab("TicketIap");
		RaidBossMenu menu = Hidden<RaidBossMenu>();
		Fill(menu);
		// One empty sprite per stage, and one child per stage under the level badge's progression
		// background.
		Set(menu, "bossNumbers", new Sprite[4]);
		Transform progression = (Transform)Get(Get(menu, "_levelBadge"), "_progressionBG");
		for (int i = 0; i < 4; i++) new GameObject("Stage" + i).transform.SetParent(progression, false);
		Handler.raidBossMenuPrefab = menu.gameObject;
		RaidBossInfo info = PlayerDataManager.Instance.RaidBossInfo;
		// Made unavailable and damaged by 5, so the menu shows 15 of the first stage's 20 health.
		PlayerDataManager.Instance.SetRaidBossUnavailable();
		info.DecreaseHealth(5);

		modes.OnClickRaidBoss();
		for (int i = 0; i < 4; i++) menu.SetCar(i, new[] { 1, 10, 100, 101 }[i]);
		Assert.Equal("15/20", ((Text)Get(menu, "_hpAmount")).text);
		Assert.True(((SoundButton)Get(menu, "_huntButton")).gameObject.activeSelf);
		// With no hunt available, play offers the ticket pack, and the hunt stays unavailable.
		menu.OnClickPlay();
		Assert.StartsWith("TicketIap", Press(2));
		Assert.False(info.available);

		// The screen's finished entry transition, called by reflection. It hands out 12 tickets
		// and three info popups, which are closed with their first buttons.
		typeof(MenuScreenBase).GetMethod("InTransitionFinished", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, null);
		Assert.Equal(12, Data.eventCurrency);
		for (int i = 0; i < 3; i++) Press(1);
		int coins = Data.coins;
		// Play now spends 2 tickets, makes the hunt available, selects the first stage's mission
		// and saves the four cars set above.
		menu.OnClickPlay();
		Assert.True(info.available);
		Assert.Equal(10, Data.eventCurrency);
		Assert.Equal(2, info.ticketsUsed);
		Assert.Equal(30001, MissionManager.Instance.Mission.MissionID);
		Assert.True(MatchSettings.Instance.useMultipleCars);
		Assert.Equal(new[] { 1, 10, 100, 101 }, PlayerDataManager.Instance.GetBossCars());
		Engine.Frames(2);
		Assert.NotNull(GameObject.Find("SceneManager").GetComponent<KothScene>());

		info = PlayerDataManager.Instance.RaidBossInfo;
		while (info.health > 0) info.DecreaseHealth(1);
		// Beating stage 0 pays 100 coins and moves to stage 1 with 25 health, up from 20. LoadGame
		// then shows the stage and max health were saved.
		PlayerDataManager.Instance.RaidBossDefeated();
		Assert.Equal(coins + 100, Data.coins);
		Assert.Equal(1, info.stage);
		Assert.Equal(0, info.LastCompletedStage);
		Assert.Equal(25, info.health);
		Assert.True(info.available);
		PlayerDataManager.Instance.LoadGame();
		info = PlayerDataManager.Instance.RaidBossInfo;
		Assert.Equal(1, info.stage);
		Assert.Equal(25, info.MaxHealth);

		// The last three defeats pay 200, 300 and 400. After the fourth stage the event is
		// completed, the stage returns to 0 and no reward is left.
		for (int i = 0; i < 3; i++) PlayerDataManager.Instance.RaidBossDefeated();
		Assert.Equal(coins + 100 + 200 + 300 + 400, Data.coins);
		Assert.True(info.EventCompleted);
		Assert.Equal(0, info.stage);
		Assert.Equal(0, info.Reward);

		// The boss's rocket thruster, started and stopped as the boss's action loop does it.
		GameObject shell = new GameObject("Shell", typeof(RaidBoss.BossSounds), typeof(ParticleSystem), typeof(Rigidbody2D));
		Set(shell.GetComponent<RaidBoss.BossSounds>(), "SoundRocketThrusters", new string[0]);
		RaidBoss.BossComponent thruster = shell.AddComponent<RaidBoss.BossRocketThruster>();
		Set(thruster, "partToGiveForce", shell);
		Set(thruster, "thrusters", new[] { shell.GetComponent<ParticleSystem>() });
		thruster.Activate();
		Assert.True(shell.GetComponent<ParticleSystem>().isPlaying);
		thruster.Deactivate();
		Assert.False(shell.GetComponent<ParticleSystem>().isPlaying);
	}

	/// <summary>Starts the menu after the tutorial with the given layouts in the inspector's content asset and the mission generator's assets, on a fixed day.</summary>
	static void StartMenu(MissionLayout calendar = null, MissionLayout events = null, MissionLayout boss = null)
	{
		// Marks the tutorial as done before the scene loads.
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		Generator();

		var content = Asset<ContentInfoReferences>();
		// Only the layouts given replace the content asset's lists, each as a one-entry array.
		foreach (var layout in new[] { ("_calendarLayouts", calendar), ("_eventLayouts", events), ("_bossLayouts", boss) })
			if (layout.Item2 != null) Set(content, layout.Item1, new[] { layout.Item2 });
		ResourceManager(content);
		// The clock and GameManager.today are fixed only after the scene has loaded and run for 2
		// seconds.
		Load(Scenes.Menu);
		Engine.Run(2f);
		SetNow(Today);
		GameManager.Instance.today = Today;
	}

	/// <summary>
	/// Entry i is day i + 1 of Today's month; a null entry is a day with no template.
	/// </summary>
	static MissionLayout Month(params MissionTemplate[] days)
	{
		var layout = Asset<MissionLayout>();
		Set(layout, "_year", Today.Year);
		Set(layout, "_month", Today.Month);
		Set(layout, "_missions", days);
		return layout;
	}

	/// <summary>
	/// Non-boss tests pass ID 0, since their mission IDs come from the date. Coins default to 50.
	/// </summary>
	static MissionTemplate Template(int id, string name, Rarity rarity, int coins = 50)
	{
		var template = Asset<MissionTemplate>();
		Set(template, "_missionID", id);
		Set(template, "missionName", name);
		Set(template, "rarity", rarity);
		Set(template, "rewards", new[] { new Reward(RewardType.Coins, coins) });
		Set(template, "carPoolP2", new[] { CarID.monster });
		return template;
	}

	/// <summary>The mode selection screen, shown: the menu the handler leaves from.</summary>
	static ModeSelectionMenu Modes()
	{
		// Shown and set as the main menu, so the handler leaves from it when a calendar opens.
		ModeSelectionMenu modes = Hidden<ModeSelectionMenu>();
		modes.gameObject.SetActive(true);
		Handler.mainMenuObj = modes.gameObject;
		return modes;
	}

	/// <summary>A hidden screen holding a calendar of the given type with its slots (one child holding each slot's widgets, as the chest goes to child 1).</summary>
	static CalendarController Calendar<TScreen, TSlot>(CalendarType type, int slotCount) where TScreen : MenuScreenBase where TSlot : DACalendarSlot
	{
		TScreen screen = Hidden<TScreen>();
		var calendar = new GameObject("Calendar", typeof(RectTransform)).AddComponent<CalendarController>();
		calendar.transform.SetParent(screen.transform, false);
		Set(calendar, "type", type);
		for (int i = 0; i < slotCount; i++)
		{
			var slot = new GameObject("Slot" + i, typeof(RectTransform), typeof(Image), typeof(SoundButton));
			slot.transform.SetParent(calendar.transform, false);
			var content = new GameObject("Content", typeof(RectTransform)).transform;
			content.SetParent(slot.transform, false);
			// The slot's widgets are filled under its Content child.
			Fill(slot.AddComponent<TSlot>(), content);
		}
		Fill(calendar);
		return calendar;
	}

	/// <summary>
	/// Made under the handler's transform.
	/// </summary>
	static T Hidden<T>() where T : MenuScreenBase { return Screen<T>(Handler.transform); }

	static GameObject PopupPrefab(string name)
	{
		var root = new GameObject(name, typeof(RectTransform));
		// Kept inactive, so Press's FindObjectsOfType sees only the shown copy and not this
		// prefab.
		root.SetActive(false);
		var popup = root.AddComponent<Popup>();
		popup.button1Obj = new GameObject("Button1", typeof(RectTransform), typeof(Button));
		popup.button2Obj = new GameObject("Button2", typeof(RectTransform), typeof(Button));
		foreach (GameObject button in new[] { popup.button1Obj, popup.button2Obj }) button.transform.SetParent(root.transform, false);
		return root;
	}

	/// <summary>Presses a button of the popup on screen and returns that popup's name.</summary>
	static string Press(int button)
	{
		Popup popup = Assert.Single(UnityEngine.Object.FindObjectsOfType<Popup>());
		// Read before the press because the button may close the popup. Copies carry Unity's
		// "(Clone)" suffix, hence the StartsWith checks.
		string name = popup.name;
		(button == 1 ? popup.button1Obj : popup.button2Obj).GetComponent<Button>().onClick.Invoke();
		// One frame lets the button's effect run.
		Engine.Frames(1);
		return name;
	}

	/// <summary>
	/// Reads a field by name through the Field lookup, including private ones.
	/// </summary>
	static object Get(object target, string field) { return Field(target, field).GetValue(target); }
}
