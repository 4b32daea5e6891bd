// Stand-in for the PlayFab Unity SDK: the client API's request and result models, with the members the game touches.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public class LoginWithCustomIDRequest
	{
		public string TitleId;
		public string CustomId;
		/// <summary>Creates an account for an unknown custom id when true; otherwise an unknown id is refused (AccountNotFound).</summary>
		public bool? CreateAccount;
	}

	public class LoginResult
	{
		public string PlayFabId;
		public bool NewlyCreated;
	}

	public class ListUsersCharactersRequest
	{
		/// <summary>The player whose characters are listed; the logged-in player when null.</summary>
		public string PlayFabId;
	}

	public class ListUsersCharactersResult
	{
		public List<CharacterResult> Characters;
	}

	public class CharacterResult
	{
		public string CharacterId;
		public string CharacterType;
	}

	public class GetCharacterInventoryRequest
	{
		/// <summary>Limits the answer to items of this catalog version when set.</summary>
		public string CatalogVersion;
		public string CharacterId;
	}

	public class GetCharacterInventoryResult
	{
		public List<ItemInstance> Inventory;
	}

	public class GetUserInventoryRequest
	{
	}

	public class GetUserInventoryResult
	{
		public List<ItemInstance> Inventory;
	}

	public class ItemInstance
	{
		public string ItemId;
		public string ItemInstanceId;
		public string CatalogVersion;
	}

	public class ExecuteCloudScriptRequest
	{
		public string FunctionName;
		public object FunctionParameter;
		public bool? GeneratePlayStreamEvent;
	}

	public class ExecuteCloudScriptResult
	{
		/// <summary>What the function returned, decoded as by PlayFab.Json (JsonObject for an object, JsonArray for an array); null when it returned nothing or failed.</summary>
		public object FunctionResult;
		public List<LogStatement> Logs;
		/// <summary>Set when the function could not run or threw; the call itself still succeeds.</summary>
		public ScriptExecutionError Error;
	}

	public class LogStatement
	{
		public string Level;
		public string Message;
	}

	public class ScriptExecutionError
	{
		public string Error;
		public string Message;
		public string StackTrace;
	}

	public class GetCatalogItemsRequest
	{
		/// <summary>The catalog to read; the title's primary catalog when null.</summary>
		public string CatalogVersion;
	}

	public class GetCatalogItemsResult
	{
		public List<CatalogItem> Catalog;
	}

	public class CatalogItem
	{
		public string ItemId;
	}

	public class ValidateGooglePlayPurchaseRequest
	{
		public string ReceiptJson;
		public string Signature;
	}

	public class ValidateGooglePlayPurchaseResult
	{
	}
}
