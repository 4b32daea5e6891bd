/*
 * Controls the game-over buttons and the rematch notice. OnEnable subscribes to OpponentReady and
 * picks which buttons show for the game mode and mission state. OnDisable unsubscribes and hides
 * the panel again. Back first takes down the network host or client, then hands off to the parent
 * GameUI, as Retry and Setup also do.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Utils;

public class GameOverPanel : MonoBehaviour
{
	public GameObject buttonSetupObj;
	public GameObject buttonBackObj;
	public GameObject buttonPanelObj;
	public GameObject shineObj;
	public Text infoText;
    /// <summary>
    /// Static, so it carries over between panels. In normal multiplayer it cycles 1, 2, 1, 2: at 2
    /// it resets to 0 and is then incremented.
    /// </summary>
    private static int adCounter = 2;

    void Awake()
    {
        shineObj.SetActive(false);
        buttonPanelObj.SetActive(false);
    }

    void OnEnable()
    {
        Multiplayer.OpponentReady += OpponentReady;

		// Hides several entries depending on the game mode
		if (MatchSettings.Instance != null)
		{
			if (MatchSettings.Instance.gameMode == Utils.GameMode.LocalMultiplayer)
			{
			}
			else if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer)
			{
				// If in multiplayer mode deactivate controls setup button
				buttonSetupObj.SetActive(false);

                if (GameManager.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Normal) {
                    if (adCounter >= 2) {
                        adCounter = 0;
                    }

                    adCounter++;
                }
			}
		}

		if(MissionManager.Instance != null) {
			if(MissionManager.Instance.Mission != null && MissionManager.Instance.IsCurrentlyComplete()) {
				//COMPLETED MISSION
			}
			else {
				// The button panel stays hidden when the current mission is the raid-boss mission
				// for the current stage, looked up by using stage as an index into
				// RaidBossMissionIds.
				if(MissionManager.Instance.Mission != null
				   && PlayerDataManager.Instance.RaidBossInfo != null
				   && PlayerDataManager.Instance.RaidBossInfo.RaidBossMissionIds != null 			
				   && MissionManager.Instance.Mission.MissionID == PlayerDataManager.Instance.RaidBossInfo.RaidBossMissionIds[PlayerDataManager.Instance.RaidBossInfo.stage]) {
					//FIGHT ANOTHER BOSS OFFER FALSE
					buttonPanelObj.SetActive(false);
				}
				else {
					buttonPanelObj.SetActive(true);
				}
				
				// The child named "Setup" is hidden during any mission.
				var setupButton = buttonPanelObj.transform.Find("Setup").gameObject;
				if (MissionManager.Instance.Mission != null) {
					setupButton.SetActive(false);
				}
			}
		}

        infoText.text = string.Empty;
    }

	private IEnumerator ShowInterstitialDelayed(float delay, string from) {
		yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(delay));

		if(SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled()) {
		}
	}

    void OnDisable()
    {
        Multiplayer.OpponentReady -= OpponentReady;
        shineObj.SetActive(false);
        buttonPanelObj.SetActive(false);
        RectTransform r = buttonPanelObj.GetComponent<RectTransform>();
        // Anchors of (0,-1) to (1,0) park the panel one full parent height below the bottom edge.
        r.anchorMin = new Vector2(0f, -1f);
        r.anchorMax = new Vector2(1f, 0f);
    }

	public void OnClickBack()
	{
		// A host flags the disconnect as its own and tells the opponent by RPC; a client does the
		// same by command. Either one stops 0.5 s later rather than at once.
		if(NetworkServer.active) {
			MyNetworkManager.disconnectionInfo.disconnectedMyself = true;
			GameManager.Instance.multiplayerSettings.player.CallRpcOpponentLeft(true);
			NetworkManager.singleton.Invoke("StopHost", 0.5f);
		}
		else if(NetworkClient.active) {
			MyNetworkManager.disconnectionInfo.disconnectedMyself = true;
			GameManager.Instance.multiplayerSettings.player.CallCmdOpponentLeft(true);
			NetworkManager.singleton.Invoke("StopClient", 0.5f);
		}

		GetComponentInParent<GameUI>().OnClickBack();
	}

	public void OnClickRetry()
	{
		GetComponentInParent<GameUI>().OnClickRetry();
	}
	
	public void OnClickSetup()
	{
		GetComponentInParent<GameUI>().OnClickSetup();
	}

	/// <summary>
	/// Shows the rematch notice; OnEnable clears it on each enable.
	/// </summary>
	void OpponentReady() {
		infoText.text = LocalizationManager.Instance.GetString("opponent_wants_rematch");
	}
}
