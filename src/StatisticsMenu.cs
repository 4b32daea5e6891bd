/*
 * Builds localized title and value pairs from the player's saved statistics and shows them as rows
 * of tiles in a scroll area. It also renders a two-column copy of the list to a PNG image for
 * sharing. Awake creates one tile per entry. DidEnterMenu calls GetStatisticValues again and
 * rewrites only the value texts, so the tile count set at Awake is kept. GetStatisticValues also
 * records the padded entry count that ScreenShotRoutine uses for its rows. The share routine
 * renders a temporary camera and canvas, reads the pixels back, destroys what it created and
 * reports the share achievement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StatisticsMenu : MenuScreenBase
{
	// Keys for statistics.
	private const string CARS_UNLOCKED = "cars_unlocked";
	private const string MISSIONS_COMPLETED = "missions_completed";
	private const string ARENAS_UNLOCKED = "arenas_unlocked";
	private const string KILLED_BY_METEOR = "killed_by_meteor";
	private const string HELMETS_UNLOCKED = "helmets_unlocked";
	private const string KILLED_BY_WATER = "killed_by_water";
	private const string PLAYED_SINGLE_PLAYER_MATCHES = "singleplayer_matches_played";
	private const string FLAWLESS_VICTORIES = "flawless_victories";
	private const string HEADSHOTS = "headshots";
	private const string MULTIPLAYER_MATCHES_PLAYED = "multiplayer_matches_played";
	private const string UNICORNS_KILLED = "unicorns_killed";
	private const string SINGLEPLAYER_MATCHES_WON = "singleplayer_matches_won";
	private const string TOTAL_PLAYTIME = "total_playtime";
	private const string KOTH_PLAYED = "koth_played";
	private const string FAVORITE_CAR = "favorite_car";
	private const string KOTH_AVERAGE_SCORE = "koth_average_score";
	private const string DEADLIEST_NEMESIS = "deadliest_nemesis";
	private const string HELMETS_SMASHED = "helmets_smashed";
	private const string SUPERSTAR_MISSIONS_COMPLETED = "superstar_missions_completed";
	private const string HARDCORE_MISSIONS_COMPLETED = "hardcore_missions_completed_statistics";

	/// <summary>
	/// Padded entry count from the last GetStatisticValues call. It stays 0 until statistics are
	/// available, which leaves the screenshot with no stat rows.
	/// </summary>
	private int entriesCount = 0;

	/// <summary>
	/// One tile per entry, in entry order. UpdateStatisticsValues reads the fresh entries by the
	/// same index.
	/// </summary>
	private GameObject[] _scrollTileReferences;

	/// <summary>
	/// When set, the share routine also writes the PNG to a file.
	/// </summary>
	public bool saveScreenShot = false;

	public RectTransform contentGameObject;
	public GameObject scrollTilePrefab;
	public GameObject screenshotCamPrefab;
	public GameObject screenshotCanvasPrefab;
	public GameObject headerTilePrefab;
	public GameObject leftTilePrefab;
	public GameObject rightTilePrefab;
	public GameObject footerTilePrefab;
	public GameObject shareButton;

	protected override void Awake()
	{
		base.Awake();
		// Player data must be loaded by now, because the number of tiles is fixed from the entries
		// read here.
		InstantiateScrollTiles();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	/// <summary>
	/// Refreshes the values of the tiles built in Awake, so each entry shows the current statistics.
	/// </summary>
	public override void DidEnterMenu()
	{
		base.DidEnterMenu();
		UpdateStatisticsValues();
	}

	public void ShareButtonOnClick()
	{
		// Runs as a coroutine because the capture waits before reading the pixels back.
		StartCoroutine(ScreenShotRoutine());
	}

	private StatisticsMenuEntry[] GetStatisticValues()
	{
		LocalizationManager localizationManager = LocalizationManager.Instance;
		Serializer.Statistics statistics = PlayerDataManager.Instance.PlayerData.statistics;

		List<StatisticsMenuEntry> statsEntries = new List<StatisticsMenuEntry>();

		if (statistics != null)
		{
			int unlockedCars = PlayerDataManager.Instance.PlayerData.openCarIds.Count;
			// The total counts content unlocked by slot machine, purchase or achievement. The
			// numerator is the length of the player's list of opened ids.
			int availableCars = ResourceManagerMono.Instance.GetCarContentInfos(
				Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement).Length;
			// Casting to float before dividing makes 12 of 40 cars give 30 instead of 0 from
			// integer division.
			float carsPercentage = (float)unlockedCars / availableCars * 100;
			Debug.Log("unlocked cars: " + unlockedCars + " available cars: " + availableCars + " percentage " + carsPercentage);

			int unlockedHelmets = PlayerDataManager.Instance.PlayerData.openHelmetIds.Count;
			int availableHelmets = ResourceManagerMono.Instance.GetHelmetContentInfos(
				Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement).Length;
			float helmetsPercentage = (float)unlockedHelmets / availableHelmets * 100;
			Debug.Log("unlocked helmets: " + unlockedHelmets + " available helmets: " + availableHelmets + " percentage " + helmetsPercentage);

			int unlockedLevels = PlayerDataManager.Instance.PlayerData.openLevelIds.Count;
			int availableLevels = ResourceManagerMono.Instance.GetArenaContentInfos(
				Utils.UnlockedBy.SlotMachine, Utils.UnlockedBy.IAP, Utils.UnlockedBy.Achievement).Length;
			float levelsPercentage = (float)unlockedLevels / availableLevels * 100;
			Debug.Log("unlocked levels: " + unlockedLevels + " available levels: " + availableLevels + " percentage " + levelsPercentage);



			// -------------------------------------- STATS THAT WILL SHOW ------------------------------
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// Value text is the count, a slash, the total, four spaces, then the percentage to one
			// decimal. For example, 12 of 40 gives "12/40    30.0%".
			stringBuilder.Append(unlockedCars);
			stringBuilder.Append("/");
			stringBuilder.Append(availableCars);
			stringBuilder.Append("    ");
			stringBuilder.Append(carsPercentage.ToString("0.0"));
			stringBuilder.Append("%");
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(CARS_UNLOCKED), stringBuilder.ToString()));

			stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(unlockedHelmets);
			stringBuilder.Append("/");
			stringBuilder.Append(availableHelmets);
			stringBuilder.Append("    ");
			stringBuilder.Append(helmetsPercentage.ToString("0.0"));
			stringBuilder.Append("%");
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(HELMETS_UNLOCKED), stringBuilder.ToString()));

			stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(unlockedLevels);
			stringBuilder.Append("/");
			stringBuilder.Append(availableLevels);
			stringBuilder.Append("    ");
			stringBuilder.Append(levelsPercentage.ToString("0.0"));
			stringBuilder.Append("%");
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(ARENAS_UNLOCKED), stringBuilder.ToString()));

			// The remaining entries are plain counters, with titles localized from the key
			// constants above.
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				PLAYED_SINGLE_PLAYER_MATCHES), statistics.GamesPlayed1PScore.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				MULTIPLAYER_MATCHES_PLAYED), statistics.GamesPlayed2PScore.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(SINGLEPLAYER_MATCHES_WON), statistics.GamesWon1PScore.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				KOTH_PLAYED), statistics.GamesPlayed1PKot.ToString()));
			// Average score and play time use two decimals, so 3.5 prints as "3.50".
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				KOTH_AVERAGE_SCORE), statistics.KotAverageScore.ToString("0.00")));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				HELMETS_SMASHED), statistics.HelmetSmashed.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				MISSIONS_COMPLETED), statistics.MissionCompleted.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				SUPERSTAR_MISSIONS_COMPLETED), statistics.superstarMissionCompleted.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				HARDCORE_MISSIONS_COMPLETED), statistics.HardcoreMissionCompleted.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				KILLED_BY_METEOR), statistics.KilledByMeteor.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				KILLED_BY_WATER), statistics.KilledByWater.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				FLAWLESS_VICTORIES), statistics.FlawlessVictories.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				HEADSHOTS), statistics.Headshots.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				UNICORNS_KILLED), statistics.UnicornsKilled.ToString()));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				TOTAL_PLAYTIME), statistics.TotalPlayTimeHours.ToString("0.00")));
			// FavoriteCar and NemesisCar return a key, so the value is localized as well as the
			// title.
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				FAVORITE_CAR), localizationManager.GetString(statistics.FavoriteCar())));
			statsEntries.Add(new StatisticsMenuEntry(localizationManager.GetString(
				DEADLIEST_NEMESIS), localizationManager.GetString(statistics.NemesisCar())));

			// The screenshot draws entries in pairs, left and right, so an odd count gets a blank
			// entry. The twenty entries built above are even and need none.
			if (statsEntries.Count % 2 != 0)
			{
				statsEntries.Add(new StatisticsMenuEntry(string.Empty, string.Empty));
			}

			entriesCount = statsEntries.Count;

			// -------------------------------------- STATS THAT WILL SHOW ------------------------------

		}
		else
		{
			Debug.Log("stats null");
		}

		// Returns an empty array when statistics are missing, which gives Awake no tiles to build.
		return statsEntries.ToArray();
	}

	private void InstantiateScrollTiles()
	{
		Debug.Log("instantiating scroll tiles");

		StatisticsMenuEntry[] stats = GetStatisticValues();
		_scrollTileReferences = new GameObject[stats.Length];

		// Each row is 32 units tall, so twenty entries give a content height of 640.
		float contentHeight = stats.Length * 32;

		contentGameObject.sizeDelta = new Vector2(contentGameObject.sizeDelta.x, contentHeight);
		Vector2 contentPosition = contentGameObject.anchoredPosition;

		for (int i = 0; i < stats.Length; i++)
		{
			var tileGameObject = Instantiate(scrollTilePrefab, new Vector3(0, 0, 0), Quaternion.identity);
			tileGameObject.GetComponent<RectTransform>().SetParent(contentGameObject); ;
			// Rows run downward from the top half. With a height of 640, tile 0 sits 320 above the
			// content position and tile 19 sits 288 below it.
			tileGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.5f, contentPosition.y + (contentHeight / 2) - (i * 32)); ;
			// SetParent keeps the world placement by default, which can alter the local scale, so
			// the scale is reset to 1 here.
			tileGameObject.transform.localScale = new Vector3(1, 1, 1);

			_scrollTileReferences[i] = tileGameObject;

			Text[] tileTexts = tileGameObject.GetComponentsInChildren<Text>();
			// Relies on the prefab's Text order: the first Text found holds the value and the
			// second the title.
			tileTexts[0].text = stats[i].FieldValue;
			tileTexts[1].text = stats[i].FieldTitle;

			tileTexts[0].font = LocalizationManager.Instance.GetCurrentFontFamily();
			tileTexts[1].font = LocalizationManager.Instance.GetCurrentFontFamily();
		}

	}

	private void UpdateStatisticsValues()
	{
		StatisticsMenuEntry[] stats = GetStatisticValues();

		// Walks the tiles built in Awake and reads the entry at the same index, so the new list
		// must be at least that long. Titles keep the text set at Awake.
		for (int i = 0; i < _scrollTileReferences.Length; i++)
		{
			Text[] tileTexts = _scrollTileReferences[i].GetComponentsInChildren<Text>();
			tileTexts[0].text = stats[i].FieldValue;
		}
	}

	private void ShowScreenshotCapturedPopup()
	{
		// Called from ScreenShotRoutine right after the camera renders, before the half-second
		// wait and the pixel read.
		Popup notifyPopup = MenuHandlerScript.GetPopup(Utils.Popups.NotifyPopup);
		notifyPopup.Init("Snap!", "Screenshot Saved to Gallery!", "", "", "");
		MenuHandlerScript.ShowPopup(notifyPopup);
	}

	IEnumerator ScreenShotRoutine()
	{
		Debug.Log("screenshot routine");

		// ---------------------------- CONSTANT DECLARATIONS -------------------------
		float tileHeight = 36.0f;
		float headerFooterTileHeight = 45.0f;
		float headerHeight = 109.0f;
		// Row count comes from integer halving of entriesCount. For example, 20 entries give 10
		// rows and 360 units, and a total of 360 + 109 + 45 = 514, which also sets the image
		// height.
		float statsHeight = Mathf.Floor((entriesCount / 2) * tileHeight);
		float totalHeight = statsHeight + headerHeight + headerFooterTileHeight;

		StatisticsMenuEntry[] stats = GetStatisticValues();
		Debug.Log("static values count: " + stats.Length);

		// ---------------------------- INSTANTIATE CAMERA AND CANVAS -----------------
		GameObject screenshotCamGameObject = Instantiate(screenshotCamPrefab, new Vector3(1000, 0, 0), Quaternion.identity);
		// The camera and canvas are spawned at x = 1000 in world space, apart from the live menu.
		Camera screenshotCamComponent = screenshotCamGameObject.GetComponent<Camera>();

		GameObject screenshotCanvasGameObject = Instantiate(screenshotCanvasPrefab, new Vector3(1000, 0, 0), Quaternion.identity);
		Canvas ssCanvasComponent = screenshotCanvasGameObject.GetComponent<Canvas>();
		RectTransform ssCanvasRect = screenshotCanvasGameObject.GetComponent<RectTransform>();
		ssCanvasRect.pivot = new Vector2(0.5f, 1f);

		// ---------------------------- INSTANTIATE ALL THE PREFABS -------------------
		// header
		GameObject headerTileGameObject = Instantiate(headerTilePrefab, new Vector3(1000, 0, 0), Quaternion.identity);
		headerTileGameObject.GetComponent<RectTransform>().SetParent(ssCanvasRect, false);
		// Positions are measured downward from half the total height, so a total of 514 places the
		// header at 257.
		headerTileGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.5f, (totalHeight / 2));

		// stats tiles
		List<GameObject> tilesReferences = new List<GameObject>();
		StatisticsMenuEntry[] stats1 = GetStatisticValues();

		for (int i = 0; i < (entriesCount / 2); i++)
		{
			// left tile
			GameObject leftTileGameObject = Instantiate(leftTilePrefab, new Vector3(1000, 0, 0), Quaternion.identity);
			leftTileGameObject.GetComponent<RectTransform>().SetParent(ssCanvasRect, false);
			// Both tiles of a row share one y. Row i sits at 257 - 109 - 36i when the total is
			// 514, so row 0 is at 148 and row 9 at -176.
			leftTileGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.5f, (totalHeight / 2) - headerHeight - (i * tileHeight));
			Text[] leftTileTexts = leftTileGameObject.GetComponentsInChildren<Text>();
			// Row i shows entry 2i on the left and entry 2i+1 on the right. This pairing is why
			// the list is padded to an even count.
			leftTileTexts[0].text = stats1[(i * 2)].FieldValue;
			leftTileTexts[1].text = stats[(i * 2)].FieldTitle;
			tilesReferences.Add(leftTileGameObject);
			Debug.Log("left tile value: " + leftTileTexts[0].text);
			Debug.Log("left tile title: " + leftTileTexts[1].text);
			leftTileTexts[0].font = LocalizationManager.Instance.GetCurrentFontFamily();
			leftTileTexts[1].font = LocalizationManager.Instance.GetCurrentFontFamily();

			// right tile
			GameObject rightTileGameObject = Instantiate(rightTilePrefab, new Vector3(1000, 0, 0), Quaternion.identity);
			rightTileGameObject.GetComponent<RectTransform>().SetParent(ssCanvasRect, false);
			rightTileGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.5f, (totalHeight / 2) - headerHeight - (i * tileHeight));
			Text[] rightTileTexts = rightTileGameObject.GetComponentsInChildren<Text>();
			rightTileTexts[0].text = stats1[(i * 2) + 1].FieldValue;
			rightTileTexts[1].text = LocalizationManager.Instance.GetString(stats[(i * 2) + 1].FieldTitle);
			tilesReferences.Add(rightTileGameObject);
			Debug.Log("right tile value: " + rightTileTexts[0].text);
			Debug.Log("right tile title: " + rightTileTexts[1].text);
			rightTileTexts[0].font = LocalizationManager.Instance.GetCurrentFontFamily();
			rightTileTexts[1].font = LocalizationManager.Instance.GetCurrentFontFamily();
		}

		// footer
		GameObject footerTileGameObject = Instantiate(footerTilePrefab, new Vector3(1000, 0, 0), Quaternion.identity);
		footerTileGameObject.GetComponent<RectTransform>().SetParent(ssCanvasRect, false);
		// The footer goes just below the last row: 257 - 109 - 360 = -212 for twenty entries.
		footerTileGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.5f, (totalHeight / 2) - headerHeight - statsHeight);

		// ---------------------------- ASSIGN CANVAS RENDER MODE AND CURRENT CAMERA ----
		ssCanvasComponent.renderMode = RenderMode.ScreenSpaceCamera;
		// The canvas is set to screen-space-camera with the screenshot camera as its worldCamera
		// before rendering, so that camera draws it.
		ssCanvasComponent.worldCamera = screenshotCamComponent;

		// ---------------------------- CREATE TEMPORARY TEXTURE ------------------------
		Texture2D tex = new Texture2D(612, (int)totalHeight, TextureFormat.RGB24, false);
		// Both textures are 612 pixels wide and as tall as totalHeight truncated to an integer.
		// The RenderTexture has no depth buffer.
		RenderTexture rt = new RenderTexture(612, (int)totalHeight, 0, RenderTextureFormat.ARGB32);

		// ---------------------------- QUEUE THE IMAGE TO RENDER -----------------------
		screenshotCamComponent.targetTexture = rt;
		rt.Create();
		// Render draws the camera into rt once, on demand, instead of in the normal frame loop.
		screenshotCamComponent.Render();

		// ---------------------------- SCREENSHOT CAPTURED POPUP -----------------------
		ShowScreenshotCapturedPopup();

		// ---------------------------- WAIT FOR RENDERING TO COMPLETE ------------------
		yield return new WaitForSeconds(.5f);

		// ---------------------------- CONVERT RENDER TEXTURE TO TEXTURE 2D ------------
		RenderTexture.active = rt;
		// ReadPixels copies from the active RenderTexture, so rt is made active first and cleared
		// afterwards. The camera's pixel rect lands at the texture origin.
		tex.ReadPixels(screenshotCamComponent.pixelRect, 0, 0);
		tex.Apply();
		RenderTexture.active = null;

		// ---------------------------- ENCODE TO PNG -----------------------------------
		byte[] bytes = tex.EncodeToPNG();

		// ---------------------------- DESTROY THE TEMPORARY TEXTURE -------------------
		Destroy(tex);

		// ---------------------------- WRITE IMAGE TO FILE (TESTING) -------------------
		if (saveScreenShot)
		{
			// The file name carries day, month, year and a 12-hour clock time, and the file is
			// placed in the parent of the persistent data folder.
			System.IO.File.WriteAllBytes(Application.persistentDataPath + "/../ScreenShot-" +
				System.DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss") + ".png", bytes);
		}

		// ---------------------------- DESTROY THE INSTANTIATED PREFABS ----------------
		Destroy(screenshotCamGameObject);
		Destroy(screenshotCanvasGameObject);
		Destroy(headerTileGameObject);

		for (int i = 0; i < tilesReferences.Count; i++)
		{
			Destroy(tilesReferences[i]);
		}

		Destroy(footerTileGameObject);

		// The share achievement is reported with value 1 after the image is made and the temporary
		// objects are destroyed, whether or not a file was written.
		SingletonBase<GameManager>.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.ShareStats, 1);

	}

	/// <summary>
	/// A title and value pair for one row. Titles are already localized when built in
	/// GetStatisticValues, and the padding entry has both fields empty.
	/// </summary>
	private struct StatisticsMenuEntry
	{
		public string FieldTitle;
		public string FieldValue;

		public StatisticsMenuEntry(string fieldTitle, string fieldValue)
		{
			FieldTitle = fieldTitle;
			FieldValue = fieldValue;
		}
	}


}
