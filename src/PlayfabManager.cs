/*
 * Connects the game to PlayFab and keeps the player's unlocks in step with it. Initialize sets the
 * title ID and starts Login. A successful login stores playfabId and then fans out independent
 * asynchronous requests: InitCharacters binds the car, level and helmet characters and syncs each
 * one's inventory with local player data in both directions, CleanUpInventory removes item
 * instances from the user-level inventory, and cloud scripts load campaigns and video listings.
 * Character IDs cached along the way, together with the Initialized flag, let
 * TryGiveItemsToCharacter push later unlocks to the server. Every failed request ends in
 * ErrorCallback.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using PlayFab.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.Internal;

public class PlayfabManager
{
    /// <summary>
    /// When this is false, Initialize returns early in debug builds, so Initialized stays false and
    /// TryGiveItemsToCharacter does nothing.
    /// </summary>
    private static readonly bool USE_PLAYFAB_IN_DEBUG_MODE = true;

    /// <summary>
    /// NA is the default until the login callbacks set one of the other values.
    /// </summary>
    public enum LoginResult
    {
        NA,
        NewAccount,
        OldAccount,
        Error
    }

    public LoginResult loginResult;

    public delegate void InitializedEvent();
    /// <summary>
    /// Raised once per successful login, after Initialized, playfabId and loginResult are set, so
    /// subscribers can read them.
    /// </summary>
    public static event InitializedEvent PlayfabInitialized;

    public string playfabId;

    public const string titleId = "7574";
    public const string keychainDeviceIDKey = "device_id";
    public const string keychainService = "driveahead";
    public const string carCatalog = "Cars";
    public const string levelCatalog = "Levels";
    public const string helmetCatalog = "Helmets";
    /// <summary>
    /// Legacy character type names; the character checks below accept both these and the newer
    /// names.
    /// </summary>
    public const string carCharacter = "driveahead.characters.car";
    public const string levelCharacter = "driveahead.characters.level";
    public const string helmetCharacter = "driveahead.characters.helmet";
    /// <summary>
    /// Newer character type names; GrantCharacters creates missing characters under these names.
    /// </summary>
    public const string newCarCharacter = "carchar";
    public const string newLevelCharacter = "levelchar";
    public const string newHelmetCharacter = "helmetchar";
    /// <summary>
    /// Item IDs are a prefix plus a numeric ID, so "driveahead.items.cars.7" is car 7 once the text
    /// after the last dot is parsed.
    /// </summary>
    public const string carItemPrefix = "driveahead.items.cars.";
    public const string levelItemPrefix = "driveahead.items.levels.";
    public const string helmetItemPrefix = "driveahead.items.helmets.";
    /// <summary>
    /// InitCharacters copies this list and removes each slot it finds; whatever is left gets
    /// granted.
    /// </summary>
    private string[] allCharacters = { carCharacter, levelCharacter, helmetCharacter };

    /// <summary>
    /// Filled by CacheCharacterID from fetched or newly granted characters, and null until then.
    /// </summary>
    public string CarCharacterID { get; private set; }
    public string LevelCharacterID { get; private set; }
    public string HelmetCharacterID { get; private set; }

    /// <summary>
    /// Maps video ID to author; stays null until a youtubeContent result contains the expected key.
    /// </summary>
    public Dictionary<string, string> youtubeContent;

    /// <summary>
    /// Rebuilt on every successful characters fetch and read by GrantCharacters, which runs right
    /// after it.
    /// </summary>
    private List<string> missingCharacters;
    private List<string> missingItems;

    /// <summary>
    /// Set in the login success callback before the data queries start; TryGiveItemsToCharacter
    /// relies on it.
    /// </summary>
    public bool Initialized { get; private set; }

    /// <summary>
    /// Entry point; must run before anything else here, because every later request depends on the
    /// login it starts.
    /// </summary>
    public void Initialize()
    {
        Debug.Log("Initializing PlayFab");

        if (Debug.isDebugBuild && !USE_PLAYFAB_IN_DEBUG_MODE)
        {
            Debug.LogWarning("Playfab disabled in debug builds. To enable it, go to PlayfabManager.cs and set USE_PLAYFAB_IN_DEBUG_MODE to true");
            return;
        }
        //Set this to any TitleID retreived by any server SDK's function: GetAllTitles
        PlayFabSettings.TitleId = titleId;
        Login(titleId);
    }

    /// <summary>
    /// Shape of each entry in the giveItemsToCharacter result; field names must match the JSON keys
    /// so SimpleJson can fill them.
    /// </summary>
    public class ItemGrantResult
    {
        public string ItemId;
        public string ItemInstanceId;
        public bool Result;
    }

    /// <summary>
    /// Set at the end of a successful login, after the follow-up requests have been started.
    /// </summary>
    public bool LoginSuccesful = false;
    /// <summary>
    /// Logs in with the device's unique identifier as a custom ID, so the same device always maps
    /// to the same account. CreateAccount makes the first login create it, and NewlyCreated tells
    /// the two cases apart.
    /// </summary>
    private void Login(string titleId)
    {
        Debug.Log("Begin login PLAYFAB");

        var customID = SystemInfo.deviceUniqueIdentifier;

        var request = new LoginWithCustomIDRequest()
        {
            TitleId = titleId,
            CreateAccount = true,
            CustomId = customID
        };
        PlayFabClientAPI.LoginWithCustomID(request, (result) =>
        {
            playfabId = result.PlayFabId;
            // Copies the ID into the local player data as well.
            SingletonBase<PlayerDataManager>.Instance.PlayerData.playfabID = result.PlayFabId;
            // Must follow the playfabId assignment, because the characters request is built from
            // that field.
            InitCharacters();
            Initialized = true;
            Debug.Log("Got PlayFabID: " + playfabId);
            StartDataQuery();
            StartYouTubeQuery();
            CleanUpInventory();

            if (result.NewlyCreated)
            {
                loginResult = LoginResult.NewAccount;
                Debug.Log("(new account)");
            }
            else
            {
                loginResult = LoginResult.OldAccount;
                Debug.Log("(existing account)");
            }
            LoginSuccesful = true;
            // The null check covers the case where nothing has subscribed yet.
            if (PlayfabInitialized != null)
                PlayfabInitialized();

        },
        (PlayFabError error) =>
        {
            // On failure Initialized stays false and PlayfabInitialized is not raised.
            loginResult = LoginResult.Error;
            Debug.Log("Error logging in player with custom ID:");
            Debug.Log(error.ErrorMessage);
            ErrorCallback(error);
        }, null);
    }
    /// <summary>
    /// Maps a character type, legacy or new name, to the matching ID property. For example
    /// ("carchar", "ABC") sets CarCharacterID to "ABC". Unknown types are ignored.
    /// </summary>
    private void CacheCharacterID(string characterType, string characterID)
    {
        if (characterType.Equals(carCharacter) || characterType.Equals(newCarCharacter))
        {
            CarCharacterID = characterID;
        }
        else if (characterType.Equals(levelCharacter) || characterType.Equals(newLevelCharacter))
        {
            LevelCharacterID = characterID;
        }
        else if (characterType.Equals(helmetCharacter) || characterType.Equals(newHelmetCharacter))
        {
            HelmetCharacterID = characterID;
        }
    }

    /// <summary>
    /// Lists the player's characters, marks which of the three slots exist, caches and syncs each
    /// one, then grants any slots still missing.
    /// </summary>
    private void InitCharacters()
    {
        var request = new ListUsersCharactersRequest()
        {
            PlayFabId = playfabId
        };
        PlayFabClientAPI.GetAllUsersCharacters(request, (ListUsersCharactersResult result) =>
        {
            // Starts with all three legacy names. A character of either name removes its slot's
            // legacy name, so a player holding only a "levelchar" character is left missing car
            // and helmet.
            missingCharacters = new List<string>(allCharacters);
            List<CharacterResult> characters = result.Characters;
            Debug.Log("Successfully fetched a list of player's characters, char count: " + characters.Count);
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].CharacterType.Equals(newCarCharacter) || characters[i].CharacterType.Equals(carCharacter))
                {
                    missingCharacters.Remove(carCharacter);
                }
                else if (characters[i].CharacterType.Equals(newHelmetCharacter) || characters[i].CharacterType.Equals(helmetCharacter))
                {
                    missingCharacters.Remove(helmetCharacter);
                }
                else if (characters[i].CharacterType.Equals(newLevelCharacter) || characters[i].CharacterType.Equals(levelCharacter))
                {
                    missingCharacters.Remove(levelCharacter);
                }

                // Each character is cached and synced. If two characters share a slot, the later
                // one's ID stays cached, but both inventories are synced.
                CacheCharacterID(characters[i].CharacterType, characters[i].CharacterId);
                InitCharacterInventory(characters[i].CharacterType, characters[i].CharacterId);

            }
            // Grants only when at least one slot is still missing.
            if (missingCharacters.Count > 0)
            {
                GrantCharacters();
            }
        },
        (PlayFabError error) =>
        {
            Debug.Log("Error Getting a list of player's characters");
            Debug.Log(error.ErrorMessage);
            ErrorCallback(error);
        }, null);
    }

    /// <summary>
    /// Translates each missing legacy name into its new name and asks the grantCharacters cloud
    /// script to create those characters. The new IDs then go through the same caching and
    /// inventory sync as existing characters.
    /// </summary>
    private void GrantCharacters()
    {
        //grant charaters to player if they are missing
        string[] chars = new string[missingCharacters.Count];

        // chars is index-aligned with missingCharacters, which only ever holds the three legacy
        // names.
        for (int i = 0; i < missingCharacters.Count; i++)
        {
            if (missingCharacters[i].Equals(carCharacter))
            {
                chars[i] = newCarCharacter;
            }
            else if (missingCharacters[i].Equals(levelCharacter))
            {
                chars[i] = newLevelCharacter;
            }
            else if (missingCharacters[i].Equals(helmetCharacter))
            {
                chars[i] = newHelmetCharacter;
            }
        }
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "grantCharacters", // Arbitrary function name (must exist in your uploaded cloud.js file)
            FunctionParameter = new { Characters = chars }, // The argument provided to the cloud script handler function
            GeneratePlayStreamEvent = false, // Optional - Shows this event in PlayStream
        };

        PlayFabClientAPI.ExecuteCloudScript(request,
            (ExecuteCloudScriptResult grantResult) =>
            {
                if (grantResult != null)
                {
                    if (grantResult.FunctionResult != null)
                    {
                        // Expects a JSON object whose "grantedCharacters" value is a string; if
                        // the key is absent the callback ends quietly.
                        JsonObject grantJsonResult = (JsonObject)grantResult.FunctionResult;
                        object grantedChars;
                        if (!grantJsonResult.TryGetValue("grantedCharacters", out grantedChars))
                        {
                            return;
                        }
                        string result = (string)grantedChars;

                        // Format is "type_id;type_id". For example "carchar_A1;levelchar_B2"
                        // yields two pairs, and any entry that does not split into exactly two
                        // parts is skipped.
                        string[] charSplit = result.Split(';');

                        for (int i = 0; i < charSplit.Length; i++)
                        {
                            string[] itemSplit = charSplit[i].Split('_');
                            if (itemSplit.Length == 2)
                            {
                                Debug.Log("granted char " + itemSplit[0] + " : " + itemSplit[1]);
                                CacheCharacterID(itemSplit[0], itemSplit[1]);
                                InitCharacterInventory(itemSplit[0], itemSplit[1]);
                            }

                        }
                    }

                    if (grantResult.Logs != null)
                    {
                        foreach (LogStatement log in grantResult.Logs)
                        {
                            Debug.Log("Grant characters " + log.Level + ", " + log.Message);
                        }
                    }
                }
            },
            ErrorCallback
            );
    }

    /// <summary>
    /// Two-way reconciliation for one character. Items on the server but not local are added to
    /// player data, and local items missing on the server are then granted to the character.
    /// </summary>
    private void InitCharacterInventory(string characterType, string characterID)
    {
        string catalog = string.Empty;
        Utils.SerializableSet<int> playerInventory;
        Utils.ItemType itemType;
        string itemPrefix;
        // Selects the catalog, the local ID set, the item type and the prefix for the slot. An
        // unknown type returns before any request is sent.
        if (characterType.Equals(carCharacter) || characterType.Equals(newCarCharacter))
        {
            catalog = carCatalog;
            playerInventory = SingletonBase<PlayerDataManager>.Instance.PlayerData.openCarIds;
            itemType = Utils.ItemType.Car;
            itemPrefix = carItemPrefix;
        }
        else if (characterType.Equals(levelCharacter) || characterType.Equals(newLevelCharacter))
        {
            catalog = levelCatalog;
            playerInventory = SingletonBase<PlayerDataManager>.Instance.PlayerData.openLevelIds;
            itemType = Utils.ItemType.Level;
            itemPrefix = levelItemPrefix;
        }
        else if (characterType.Equals(helmetCharacter) || characterType.Equals(newHelmetCharacter))
        {
            catalog = helmetCatalog;
            playerInventory = SingletonBase<PlayerDataManager>.Instance.PlayerData.openHelmetIds;
            itemType = Utils.ItemType.Helmet;
            itemPrefix = helmetItemPrefix;
        }
        else
        {
            return;
        }

        var request = new GetCharacterInventoryRequest()
        {
            CatalogVersion = catalog,
            CharacterId = characterID
        };

        PlayFabClientAPI.GetCharacterInventory(request,
        (GetCharacterInventoryResult result) =>
        {
            List<ItemInstance> inventory = result.Inventory;
            List<int> items = new List<int>();
            for (int i = 0; i < inventory.Count; i++)
            {
                // Items without this slot's prefix are logged as errors and not counted.
                if (!inventory[i].ItemId.Contains(itemPrefix))
                {
                    Debug.LogError(inventory[i].ItemId + " does not belong to " + characterType);
                    continue;
                }
                // Takes the text after the last dot; "driveahead.items.cars.7" gives 7, and
                // non-numeric suffixes are dropped.
                string sId = inventory[i].ItemId.Substring(inventory[i].ItemId.LastIndexOf('.') + 1);
                int resultId = 0;
                if (Int32.TryParse(sId, out resultId))
                {
                    items.Add(resultId);
                }
            }
            // Server to local: each ID absent from player data is added through GameManager,
            // tagged with the source "Playfab".
            for (int i = 0; i < items.Count; i++)
            {
                if (!playerInventory.Contains(items[i]))
                {
                    Debug.Log("Item " + itemPrefix + items[i] + " Found in PLayFab but not in playerdata, adding item to playerdata");
                    SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(itemType, items[i], false, false, false, "Playfab");
                }
            }
            // Saves and notifies once after the loop, even when nothing was added.
            SingletonBase<PlayerDataManager>.Instance.SaveGame();
            SingletonBase<GameManager>.Instance.NotifyPlayerDataChange();

            // Local to server: IDs added just above are already in items, so only IDs that exist
            // locally but not on the server are granted.
            List<string> itemsToGrant = new List<string>();
            foreach (int item in playerInventory)
            {
                if (!items.Contains(item))
                {
                    itemsToGrant.Add(itemPrefix + item);
                    Debug.Log("Item " + itemPrefix + item + " Found in playerdata but not in PLayFab, adding item to PLayFab");
                }
            }
            // Called even with an empty array, which still runs the cloud script.
            GiveItemsToCharacter(catalog, characterID, itemsToGrant.ToArray());
        },
        (PlayFabError error) =>
        {
            Debug.Log("Error fetching character inventory");
            Debug.Log(error.ErrorMessage);
            ErrorCallback(error);
        }, null);
    }

    /// <summary>
    /// Public path for pushing unlocks after login. It returns early if login has not completed,
    /// the character ID is unknown, or items is empty. It then reads the character's inventory and
    /// grants only the IDs not already present. For example, current {3,5} and items [5,8] grants
    /// prefix+"8".
    /// </summary>
    public void TryGiveItemsToCharacter(string catalog, string characterID, int[] items, string itemPrefix)
    {
        if (!Initialized || string.IsNullOrEmpty(characterID) || items.Length == 0)
            return;

        var request = new GetCharacterInventoryRequest()
        {
            CatalogVersion = catalog,
            CharacterId = characterID
        };
        PlayFabClientAPI.GetCharacterInventory(request,
        (GetCharacterInventoryResult result) =>
        {
            List<ItemInstance> inventory = result.Inventory;
            List<int> currentItemIDs = new List<int>();
            for (int i = 0; i < inventory.Count; i++)
            {
                // Unlike InitCharacterInventory, there is no prefix filter here: any item with a
                // numeric suffix counts as owned.
                string sId = inventory[i].ItemId.Substring(inventory[i].ItemId.LastIndexOf('.') + 1);
                int resultId = 0;
                if (Int32.TryParse(sId, out resultId))
                {
                    currentItemIDs.Add(resultId);
                }
            }

            List<string> itemsToGrant = new List<string>();
            for (int i = 0; i < items.Length; i++)
            {
                if (!currentItemIDs.Contains(items[i]))
                {
                    itemsToGrant.Add(itemPrefix + items[i]);
                }
                else
                {
                    Debug.Log("Tried to give an item to player on Playfab, but player already had the item. " + itemPrefix + items[i]);
                }
            }

            GiveItemsToCharacter(catalog, characterID, itemsToGrant.ToArray());
        },
        (PlayFabError error) =>
        {
            Debug.Log("Error granting character to user:");
            Debug.Log(error.ErrorMessage);
            ErrorCallback(error);
        }, null);
    }

    /// <summary>
    /// Sends the full list to the giveItemsToCharacter cloud script with the catalog and character
    /// ID. In debug builds each item is logged first.
    /// </summary>
    private void GiveItemsToCharacter(string catalog, string characterID, string[] items)
    {

        if (Debug.isDebugBuild)
        {
            foreach (string item in items)
            {
                Debug.Log("Playfab: Giving item " + item + " to char " + characterID);
            }
        }
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "giveItemsToCharacter", // Arbitrary function name (must exist in your uploaded cloud.js file)
            FunctionParameter = new { CatalogVersion = catalog, CharacterID = characterID, Items = items }, // The argument provided to the cloud script handler function
        };

        PlayFabClientAPI.ExecuteCloudScript(request,
            (ExecuteCloudScriptResult result) =>
            {
                // Script exceptions come back inside a successful result's Error field, not
                // through ErrorCallback.
                LogPossibleCloudScriptErrors("giveItemsToCharacter", result);
                if (result != null)
                {
                    if (result.FunctionResult != null)
                    {
                        // Re-serializes FunctionResult to text and parses it as a list of
                        // ItemGrantResult for logging.
                        List<ItemGrantResult> playfabResult = SimpleJson.DeserializeObject<List<ItemGrantResult>>(result.FunctionResult.ToString());
                        foreach (ItemGrantResult res in playfabResult)
                        {
                            Debug.Log("granted item " + res.ItemId + ", resut " + res.Result + ", instanceId " + res.ItemInstanceId);
                        }
                    }

                    if (result.Logs != null)
                    {
                        foreach (LogStatement log in result.Logs)
                        {
                            Debug.Log("Grant characters " + log.Level + ", " + log.Message);
                        }
                    }
                }

            },
            ErrorCallback
            );
    }

    /// <summary>
    /// Works on the user-level inventory, not character inventories. It collects instance IDs of
    /// items carrying any of the three prefixes, or from the "Gold bundles" catalog, and passes
    /// them to removeItemsFromPlayer. It runs only at login, so at most 20 are removed per login
    /// and any remainder waits for a later one.
    /// </summary>
    private void CleanUpInventory()
    {
        PlayFabClientAPI.GetUserInventory(new PlayFab.ClientModels.GetUserInventoryRequest(),
        (GetUserInventoryResult result) =>
        {
            List<ItemInstance> inventory = result.Inventory;
            if (inventory == null || inventory.Count == 0)
                return;

            List<string> items = new List<string>();
            // i counts scanned items and index counts collected ones; the 20 cap applies to
            // collected items.
            for (int i = 0, index = 0; i < inventory.Count && index < 20; i++)
            {
                string itemId = inventory[i].ItemId;
                if (itemId.Contains(carItemPrefix) || itemId.Contains(helmetItemPrefix) || itemId.Contains(levelItemPrefix) ||inventory[i].CatalogVersion.Equals("Gold bundles")) {
                    items.Add(inventory[i].ItemInstanceId);
                    index++;
                }
            }
            if (items.Count == 0)
                return;

            Debug.Log("Removing " + items.Count + " items from player inventory");
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "removeItemsFromPlayer", // Arbitrary function name (must exist in your uploaded cloud.js file)
                FunctionParameter = new { InstanceIDs = items.ToArray() } // The argument provided to the cloud script handler function
            };

            PlayFabClientAPI.ExecuteCloudScript(request,
            (ExecuteCloudScriptResult cloudScriptResult) =>
            {
                LogPossibleCloudScriptErrors("removeItemsFromPlayer", cloudScriptResult);
            }, ErrorCallback);

        }, ErrorCallback);
    }

    /// <summary>
    /// Results feed OnCampaigns, which fills GameManager.activeCampaigns.
    /// </summary>
    private void StartDataQuery()
    {
        var request = new ExecuteCloudScriptRequest { FunctionName = "activeCampaigns" };
        PlayFabClientAPI.ExecuteCloudScript(request, OnCampaigns, ErrorCallback);
    }

    private void StartYouTubeQuery()
    {
        var request = new ExecuteCloudScriptRequest { FunctionName = "youtubeContent" };
        PlayFabClientAPI.ExecuteCloudScript(request, OnYoutubeContent, ErrorCallback);
    }

    /// <summary>
    /// Parses "id,author;id,author". For example "a1,x;b2,y" gives {a1: x, b2: y}. The dictionary
    /// is replaced only once the key is found.
    /// </summary>
    private void OnYoutubeContent(ExecuteCloudScriptResult result)
    {
        JsonObject jsonResult = (JsonObject)result.FunctionResult;
        object listObject;
        if (!jsonResult.TryGetValue("youtubeVideos", out listObject))
            return;

        youtubeContent = new Dictionary<string, string>();
        string videos = (string)listObject;
        string[] videoEntries = videos.Split(';');
        for (int i = 0; i < videoEntries.Length; i++)
        {
            string[] videoFields = videoEntries[i].Split(',');
            Debug.Log("video: https://www.youtube.com/watch?v=" + videoFields[0] + " author: " + videoFields[1]);
            youtubeContent.Add(videoFields[0], videoFields[1]);
        }
    }

    /// <summary>
    /// Public and not started by login; the result is handled by OnGameTheme.
    /// </summary>
    public void StartGameThemeQuery()
    {
        var request = new ExecuteCloudScriptRequest { FunctionName = "gameTheme" };
        PlayFabClientAPI.ExecuteCloudScript(request, OnGameTheme, ErrorCallback);
    }

    private IEnumerator _gameThemePollRoutine;
    /// <summary>
    /// With a null result the saved theme is cleared, and "default_theme" is applied and saved only
    /// if a theme was stored. Otherwise the theme whose time window contains GameManager.today is
    /// chosen.
    /// </summary>
    private void OnGameTheme(ExecuteCloudScriptResult result)
    {
        JsonObject jsonResult = (JsonObject)result.FunctionResult;
        GameManager gameManager = SingletonBase<GameManager>.Instance;
        if (jsonResult == null)
        {
            Debug.LogError("ERROR! jsonResult is null, using default theme");
            if (!SingletonBase<PlayerDataManager>.Instance.PlayerData.gameTheme.Equals(string.Empty))
            {
                SingletonBase<PlayerDataManager>.Instance.PlayerData.gameTheme = string.Empty;
                gameManager.ThemeManager.SetTheme("default_theme");
                SingletonBase<PlayerDataManager>.Instance.SaveGame();
            }
            return;
        }

        object listObject;
        if (!jsonResult.TryGetValue("gameThemes", out listObject))
            return;
        string themesString = (string)listObject;
        Debug.Log("theme: " + themesString);
        // Entries are separated by '|'. Each is "name;dd.mm.yyyy-hh:mm;dd.mm.yyyy-hh:mm", which
        // splitting on ';', '.', '-' and ':' turns into 11 fields: the name, then day, month,
        // year, hour and minute for the start and for the end.
        string[] themes = themesString.Split('|');
        if (themes.Length > 0)
        {
            string theme = "default_theme";
            for (int i = 0; i < themes.Length; i++)
            {
                string[] themeData = themes[i].Split(new char[] { ';', '.', '-', ':' });
                // Entries with any other field count are skipped.
                if (themeData.Length != 11)
                    continue;
                string themeString = themeData[0];
                // DateTime takes year, month, day, hour, minute, second, hence the reversed field
                // indexes; seconds are always zero.
                DateTime fromDate = new DateTime(
                    int.Parse(themeData[3]),
                    int.Parse(themeData[2]),
                    int.Parse(themeData[1]),
                    int.Parse(themeData[4]),
                    int.Parse(themeData[5]),
                    0);
                DateTime toDate = new DateTime(
                    int.Parse(themeData[8]),
                    int.Parse(themeData[7]),
                    int.Parse(themeData[6]),
                    int.Parse(themeData[9]),
                    int.Parse(themeData[10]),
                    0);

                Debug.Log("name: " + themeString + " start date: " + fromDate + " end date: " + toDate);

                DateTime now = gameManager.today;
                // Both bounds are inclusive. A later matching entry overrides an earlier one, and
                // with no match the value stays "default_theme".
                if (now >= fromDate && now <= toDate)
                    theme = themeString;
            }

            // Assigned even when nothing matched, so the default theme replaces any earlier one.
            SingletonBase<GameManager>.Instance.ThemeManager.GameTheme = theme;
        }
    }

    /// <summary>
    /// Parses comma-separated "id;country[;platform]" entries after removing spaces. For example
    /// "c1;US;Android,c1;DE,c2;FR;Web" gives c1 → {US, DE}, and c2 is skipped.
    /// </summary>
    private void OnCampaigns(ExecuteCloudScriptResult result)
    {
        LogPossibleCloudScriptErrors("activeCampaigns", result);
        JsonObject jsonResult = (JsonObject)result.FunctionResult;
        object listObject;
        if (!jsonResult.TryGetValue("campaigns", out listObject))
            return;

        string campaigns = (string)listObject;
        campaigns = campaigns.Replace(" ", string.Empty);
        string[] allCampaigns = campaigns.Split(',');

        for (int i = 0; i < allCampaigns.Length; i++)
        {
            string[] data = allCampaigns[i].Split(';');
            // Entries need two or three fields; anything else is ignored.
            if (data.Length < 2 || data.Length > 3)
                continue;

            string campaignID = data[0];
            string countryCode = data[1];
            // A missing platform field means the campaign applies to all platforms.
            string platform = data.Length > 2 ? data[2] : "ALL";

            if (!platform.Equals("Android") && !platform.Equals("ALL"))
            {
                Debug.Log("Did not add non-Android campaign " + campaignID);
                continue;
            }

            var activeCampaigns = SingletonBase<GameManager>.Instance.activeCampaigns;

            // The per-campaign HashSet ignores repeated country codes.
            if (!activeCampaigns.ContainsKey(campaignID))
            {
                activeCampaigns.Add(campaignID, new HashSet<string>());
                Debug.Log("Added campaign " + campaignID);
            }

            activeCampaigns[campaignID].Add(countryCode);
            Debug.Log("Added country " + countryCode + " to campaign " + campaignID);
        }
    }

    /// <summary>
    /// Appends one char per value in order; if a conversion throws OverflowException it logs and
    /// returns an empty string rather than a partial one.
    /// </summary>
    private string UShortToString(List<ushort> data)
    {
        string s = string.Empty;
        char c;
        foreach (ushort value in data)
        {
            try
            {
                c = Convert.ToChar(value);
                s = s + c;
            }
            catch (OverflowException)
            {
                Debug.Log(value + " is outside the range of the Char data type");
                return string.Empty;
            }
        }
        return s;
    }

    /// <summary>
    /// Shared failure handler: reports the error code, details and message to analytics and logs
    /// the message.
    /// </summary>
    private void ErrorCallback(PlayFabError error)
    {
        AnalyticsController.AnalyticsErrorEvent(Utils.ErrorSeverity.Error, "Playfab error\n" + error.Error + "\n" + error.ErrorDetails + "\n" + error.ErrorMessage);
        Debug.Log("#Playfab error: " + error.ErrorMessage);
    }

    /// <summary>
    /// Does nothing unless the script itself reported an error; then it logs and reports its name,
    /// message and stack trace.
    /// </summary>
    private void LogPossibleCloudScriptErrors(string scriptName, ExecuteCloudScriptResult result)
    {
        if (result != null && result.Error != null)
        {
            Debug.Log("Playfab cloudscript: " + scriptName + " error: " + result.Error.Error);
            Debug.Log("Playfab cloudscript: " + scriptName + " error message: " + result.Error.Message);
            Debug.Log("Playfab cloudscript: " + scriptName + " error stacktrace: " + result.Error.StackTrace);
            AnalyticsController.AnalyticsErrorEvent(Utils.ErrorSeverity.Error,
                result.Error.Error + "\n" + result.Error.Message + "\n" + result.Error.StackTrace);
        }
    }

    /// <summary>
    /// Diagnostics only: fetches the car, level and helmet catalogs and logs as errors any numeric
    /// IDs the local check does not find. Nothing is changed. One request object is reused, with
    /// CatalogVersion set before each call.
    /// </summary>
    private void ListMissingItems()
    {
        var request = new GetCatalogItemsRequest { CatalogVersion = carCatalog };
        PlayFabClientAPI.GetCatalogItems(request,
            (GetCatalogItemsResult result) =>
            {
                List<CatalogItem> catalog = result.Catalog;
                for (int i = 0; i < catalog.Count; i++)
                {
                    string sId = catalog[i].ItemId.Substring(catalog[i].ItemId.LastIndexOf('.') + 1);
                    int carInt = 0;
                    if (Int32.TryParse(sId, out carInt))
                    {
                        if (!SingletonBase<PlayerDataManager>.Instance.PlayerHasCar(carInt))
                        {
                            Debug.LogError("Car id " + carInt + " found in playfab catalog but missing from player inventory");
                        }
                    }
                }
            },
            (PlayFabError error) =>
            {
                Debug.Log(error.ErrorMessage);
                ErrorCallback(error);
            }, null);

        // The same object is sent again with the level catalog; its results are parsed the same
        // way as the car results.
        request.CatalogVersion = levelCatalog;
        PlayFabClientAPI.GetCatalogItems(request,
            (GetCatalogItemsResult result) =>
            {
                List<CatalogItem> catalog = result.Catalog;
                for (int i = 0; i < catalog.Count; i++)
                {
                    string sId = catalog[i].ItemId.Substring(catalog[i].ItemId.LastIndexOf('.') + 1);
                    int carInt = 0;
                    if (Int32.TryParse(sId, out carInt))
                    {
                        if (!SingletonBase<PlayerDataManager>.Instance.PlayerHasCar(carInt))
                        {
                            Debug.LogError("Level id " + carInt + " found in playfab catalog but missing from player inventory");
                        }
                    }
                }
            },
            (PlayFabError error) =>
            {
                Debug.Log(error.ErrorMessage);
                ErrorCallback(error);
            }, null);

        request.CatalogVersion = helmetCatalog;
        PlayFabClientAPI.GetCatalogItems(request,
            (GetCatalogItemsResult result) =>
            {
                List<CatalogItem> catalog = result.Catalog;
                for (int i = 0; i < catalog.Count; i++)
                {
                    string sId = catalog[i].ItemId.Substring(catalog[i].ItemId.LastIndexOf('.') + 1);
                    int carInt = 0;
                    if (Int32.TryParse(sId, out carInt))
                    {
                        if (!SingletonBase<PlayerDataManager>.Instance.PlayerHasCar(carInt))
                        {
                            Debug.LogError("Helmet id " + carInt + " found in playfab catalog but missing from player inventory");
                        }
                    }
                }
            },
            (PlayFabError error) =>
            {
                Debug.Log(error.ErrorMessage);
                ErrorCallback(error);
            }, null);
    }
}
