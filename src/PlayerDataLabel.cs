using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Displays a player data (coins, bolts) amount as text.
/// </summary>
[RequireComponent(typeof(Text))]
public class PlayerDataLabel : MonoBehaviour 
{
	/// <summary>
	/// The type of the data, value is set in inspector
	/// </summary>
	[SerializeField]
	private DataType _dataType;
	
	/// <summary>
	/// current amount count to determine count up value
	/// </summary>
	private int _currentAmount;

	/// <summary>
	/// Refreshes on enable, so counts that changed while the label was hidden are shown at once.
	/// </summary>
	protected virtual void OnEnable() 
	{
		SubscribeToPlayerData(true);
		Refresh();
	}
	
	protected virtual void OnDisable() 
	{
		SubscribeToPlayerData(false);
	}
	
	/// <summary>
	/// Unsubscribing is repeated here as well as in OnDisable; the remove-then-add pattern makes
	/// the extra call harmless.
	/// </summary>
	protected virtual void OnDestroy()
	{
		SubscribeToPlayerData(false);
	}
	
	protected virtual void Refresh()
	{
		Text text = GetComponent<Text>();
		text.text = Getcount().ToString();
	}
	
	protected virtual void SubscribeToPlayerData(bool subscribe)
	{
		GameManager gameManager = GameManager.Instance;
		if(gameManager != null)
		{
			gameManager.OnPlayerDataChange -= Refresh;
			if(subscribe){gameManager.OnPlayerDataChange += Refresh;}
		}
	}

	/// <summary>
	///Gets the count from player depending on datatype.
	/// </summary>
	/// <returns>The count of bolts, cars or helmets</returns>
	protected int Getcount()
	{
		PlayerDataManager playerData = PlayerDataManager.Instance;
		switch (_dataType)
		{
		case DataType.Bolts:
			return playerData.GetBoltsCount();
					case DataType.Coins:
			return playerData.GetCoinsCount();
					case DataType.PlayerCars:
			return playerData.GetPlayersCarCount();
					case DataType.PlayerArenas:
			return playerData.GetPlayersArenaCount();
					case DataType.PlayerHelmets:
			return playerData.GetPlayersHelmetCount();
					default:
			return -1;
		}
	}
	
	/// <summary>
	/// coroutine for counting current amount up / down
	/// </summary>
	protected IEnumerator CountDownRoutine()
	{
		yield return null;
	}
	
		/// <summary>
		/// 	Types of data values that can be displayed: countings of coin/bolts/players' vehicles,arenas or helmets
		/// </summary>
	private enum DataType
	{
		Coins,
		Bolts,
		PlayerCars,
		PlayerHelmets,
		PlayerArenas
	}
}
