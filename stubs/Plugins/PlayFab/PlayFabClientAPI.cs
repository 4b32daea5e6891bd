// Stand-in for the PlayFab Unity SDK: settings, errors and the client API, answered at a later frame by an in-memory game server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		/// <summary>The title the client talks to; a login request without its own TitleId uses this one.</summary>
		public static string TitleId;
	}

	/// <summary>The server's error codes, with PlayFab's numbers.</summary>
	public enum PlayFabErrorCode
	{
		InvalidParams = 1000,
		AccountNotFound = 1001,
		InvalidReceipt = 1021,
		ReceiptAlreadyUsed = 1022,
		NotAuthenticated = 1074,
		CharacterNotFound = 1135
	}

	public class PlayFabError
	{
		public int HttpCode;
		public string HttpStatus;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;
	}

	/// <summary>The client API. Each call is handled by the in-memory server when it is made (the request is read then) and
	/// answers exactly one of its callbacks on the main thread at a later frame. Calls other than login need a logged-in session.</summary>
	public static class PlayFabClientAPI
	{
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			string title = request.TitleId ?? PlayFabSettings.TitleId;
			if (string.IsNullOrEmpty(title)) { Fail(errorCallback, PlayFabServer.Missing("TitleId")); return; }
			if (string.IsNullOrEmpty(request.CustomId)) { Fail(errorCallback, PlayFabServer.Missing("CustomId")); return; }
			PlayFabServer.Account account = PlayFabServer.FindAccount(title, request.CustomId);
			bool created = false;
			if (account == null)
			{
				if (request.CreateAccount != true) { Fail(errorCallback, PlayFabServer.Error(400, "BadRequest", PlayFabErrorCode.AccountNotFound, "User not found")); return; }
				account = PlayFabServer.CreateAccount(title, request.CustomId);
				created = true;
			}
			var result = new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
			// The client holds its session once the answer has arrived.
			Engine.NextFrame(() => { PlayFabServer.Session = account; resultCallback?.Invoke(result); });
		}

		public static void GetAllUsersCharacters(ListUsersCharactersRequest request, Action<ListUsersCharactersResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabServer.Account session = PlayFabServer.Session;
			if (session == null) { Fail(errorCallback, PlayFabServer.NotAuthenticated()); return; }
			PlayFabServer.Account player = request.PlayFabId == null ? session : PlayFabServer.FindAccountById(session.TitleId, request.PlayFabId);
			if (player == null) { Fail(errorCallback, PlayFabServer.Error(400, "BadRequest", PlayFabErrorCode.AccountNotFound, "User not found")); return; }
			var result = new ListUsersCharactersResult
			{
				Characters = player.Characters.Select(c => new CharacterResult { CharacterId = c.CharacterId, CharacterType = c.CharacterType }).ToList()
			};
			Succeed(resultCallback, result);
		}

		public static void GetCharacterInventory(GetCharacterInventoryRequest request, Action<GetCharacterInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabServer.Account session = PlayFabServer.Session;
			if (session == null) { Fail(errorCallback, PlayFabServer.NotAuthenticated()); return; }
			if (string.IsNullOrEmpty(request.CharacterId)) { Fail(errorCallback, PlayFabServer.Missing("CharacterId")); return; }
			PlayFabServer.Character character = session.Characters.FirstOrDefault(c => c.CharacterId == request.CharacterId);
			if (character == null) { Fail(errorCallback, PlayFabServer.Error(400, "BadRequest", PlayFabErrorCode.CharacterNotFound, "Character not found")); return; }
			string catalog = request.CatalogVersion;
			var result = new GetCharacterInventoryResult
			{
				Inventory = character.Inventory.Where(i => string.IsNullOrEmpty(catalog) || i.CatalogVersion == catalog).Select(PlayFabServer.Copy).ToList()
			};
			Succeed(resultCallback, result);
		}

		public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabServer.Account session = PlayFabServer.Session;
			if (session == null) { Fail(errorCallback, PlayFabServer.NotAuthenticated()); return; }
			// Items are granted to characters only, so the player's own inventory is empty.
			Succeed(resultCallback, new GetUserInventoryResult { Inventory = new List<ItemInstance>() });
		}

		public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabServer.Account session = PlayFabServer.Session;
			if (session == null) { Fail(errorCallback, PlayFabServer.NotAuthenticated()); return; }
			// The title's catalogs live on the real server, so every catalog is empty here.
			Succeed(resultCallback, new GetCatalogItemsResult { Catalog = new List<CatalogItem>() });
		}

		/// <summary>Runs the title's functions that the game calls on this server's state, its parameters passed as JSON: grantCharacters gives
		/// the player a character of each type in Characters and answers them as "type_id;..." in grantedCharacters; giveItemsToCharacter puts
		/// the Items of CatalogVersion into the character CharacterID and answers a list of {ItemId, ItemInstanceId, Result};
		/// removeItemsFromPlayer finds none of InstanceIDs, as the player holds no items of its own; activeCampaigns, youtubeContent and
		/// gameTheme answer an empty object: no campaign, video or theme is configured. Any other name is answered as an unknown function:
		/// a successful call whose Error says CloudScriptNotFound.</summary>
		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabServer.Account session = PlayFabServer.Session;
			if (session == null) { Fail(errorCallback, PlayFabServer.NotAuthenticated()); return; }
			if (string.IsNullOrEmpty(request.FunctionName)) { Fail(errorCallback, PlayFabServer.Missing("FunctionName")); return; }
			JsonObject args = SimpleJson.DeserializeObject<JsonObject>(JsonSerializer.Serialize(request.FunctionParameter));
			var result = new ExecuteCloudScriptResult { Logs = new List<LogStatement>() };
			switch (request.FunctionName)
			{
				case "grantCharacters":
					var granted = new List<string>();
					foreach (object type in (List<object>)args["Characters"])
					{
						var character = new PlayFabServer.Character { CharacterId = PlayFabServer.NewId(), CharacterType = (string)type };
						session.Characters.Add(character);
						granted.Add(character.CharacterType + "_" + character.CharacterId);
					}
					result.FunctionResult = new JsonObject { { "grantedCharacters", string.Join(";", granted) } };
					break;
				case "giveItemsToCharacter":
					PlayFabServer.Character owner = session.Characters.FirstOrDefault(c => c.CharacterId == (string)args["CharacterID"]);
					var grants = new JsonArray();
					foreach (object id in (List<object>)args["Items"])
					{
						var item = new ItemInstance { ItemId = (string)id, ItemInstanceId = PlayFabServer.NewId(), CatalogVersion = (string)args["CatalogVersion"] };
						owner?.Inventory.Add(item);
						grants.Add(new JsonObject { { "ItemId", item.ItemId }, { "ItemInstanceId", item.ItemInstanceId }, { "Result", owner != null } });
					}
					result.FunctionResult = grants;
					break;
				case "removeItemsFromPlayer":
					break;
				case "activeCampaigns":
				case "youtubeContent":
				case "gameTheme":
					result.FunctionResult = new JsonObject();
					break;
				default:
					result.Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "No function named " + request.FunctionName + " was found to execute" };
					break;
			}
			Succeed(resultCallback, result);
		}

		/// <summary>Only a purchase that the store stand-in completed for a test passes, once: asked again it is ReceiptAlreadyUsed,
		/// and any other receipt is an InvalidReceipt error.</summary>
		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabServer.Account session = PlayFabServer.Session;
			if (session == null) { Fail(errorCallback, PlayFabServer.NotAuthenticated()); return; }
			if (string.IsNullOrEmpty(request.ReceiptJson)) { Fail(errorCallback, PlayFabServer.Missing("ReceiptJson")); return; }
			if (string.IsNullOrEmpty(request.Signature)) { Fail(errorCallback, PlayFabServer.Missing("Signature")); return; }
			if (!UnityEngine.Purchasing.FakeStore.s_Issued.Contains((request.ReceiptJson, request.Signature))) { Fail(errorCallback, PlayFabServer.Error(400, "BadRequest", PlayFabErrorCode.InvalidReceipt, "Receipt is not valid: its signature could not be verified")); return; }
			if (!PlayFabServer.s_UsedReceipts.Add(request.ReceiptJson)) { Fail(errorCallback, PlayFabServer.Error(400, "BadRequest", PlayFabErrorCode.ReceiptAlreadyUsed, "Receipt has already been used")); return; }
			Succeed(resultCallback, new ValidateGooglePlayPurchaseResult());
		}

		static void Succeed<T>(Action<T> callback, T result) { Engine.NextFrame(() => callback?.Invoke(result)); }

		static void Fail(Action<PlayFabError> callback, PlayFabError error) { Engine.NextFrame(() => callback?.Invoke(error)); }
	}

	/// <summary>The in-memory game server, one per process: accounts by title and custom id, their characters and the characters'
	/// inventories. Also the client's session.</summary>
	static class PlayFabServer
	{
		internal sealed class Account
		{
			public string TitleId, CustomId, PlayFabId;
			public readonly List<Character> Characters = new List<Character>();
		}

		internal sealed class Character
		{
			public string CharacterId, CharacterType;
			public readonly List<ItemInstance> Inventory = new List<ItemInstance>();
		}

		static readonly Dictionary<(string, string), Account> s_ByCustomId = new Dictionary<(string, string), Account>();
		static readonly Dictionary<(string, string), Account> s_ByPlayFabId = new Dictionary<(string, string), Account>();
		static ulong s_LastId;
		/// <summary>The purchase data of every receipt that passed validation.</summary>
		internal static readonly HashSet<string> s_UsedReceipts = new HashSet<string>();

		/// <summary>The account the client is logged in as; null before the first successful login.</summary>
		internal static Account Session;

		internal static Account FindAccount(string titleId, string customId)
		{
			s_ByCustomId.TryGetValue((titleId, customId), out Account account);
			return account;
		}

		internal static Account FindAccountById(string titleId, string playFabId)
		{
			s_ByPlayFabId.TryGetValue((titleId, playFabId), out Account account);
			return account;
		}

		internal static Account CreateAccount(string titleId, string customId)
		{
			var account = new Account { TitleId = titleId, CustomId = customId, PlayFabId = NewId() };
			s_ByCustomId[(titleId, customId)] = account;
			s_ByPlayFabId[(titleId, account.PlayFabId)] = account;
			return account;
		}

		internal static ItemInstance Copy(ItemInstance item)
		{
			return new ItemInstance { ItemId = item.ItemId, ItemInstanceId = item.ItemInstanceId, CatalogVersion = item.CatalogVersion };
		}

		/// <summary>A new 16-digit hexadecimal id, as PlayFab's ids look; distinct within the process.</summary>
		internal static string NewId() { return (++s_LastId * 0x9E3779B97F4A7C15UL).ToString("X16"); }

		internal static PlayFabError Error(int httpCode, string httpStatus, PlayFabErrorCode code, string message, Dictionary<string, List<string>> details = null)
		{
			return new PlayFabError { HttpCode = httpCode, HttpStatus = httpStatus, Error = code, ErrorMessage = message, ErrorDetails = details };
		}

		internal static PlayFabError NotAuthenticated()
		{
			return Error(401, "Unauthorized", PlayFabErrorCode.NotAuthenticated, "This API method does not allow anonymous callers.");
		}

		internal static PlayFabError Missing(string field)
		{
			var details = new Dictionary<string, List<string>> { { field, new List<string> { "The " + field + " field is required." } } };
			return Error(400, "BadRequest", PlayFabErrorCode.InvalidParams, "Invalid input parameters", details);
		}
	}
}
