/*
 * Sets this object's Text to a localized hint when it is enabled. When a mission is set and its
 * help text key is non-empty, that key is used. Otherwise the mission's game mode, or the match's
 * mode when there is no mission, picks the key. Classic and any unlisted mode share the same text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialText : MonoBehaviour
{
	void OnEnable()
	{
		if (MissionManager.Instance.Mission != null)
		{
			// A null or empty help key falls back to the mode-based hint below.
			if (MissionManager.Instance.Mission.HelpText != null && MissionManager.Instance.Mission.HelpText.Length > 0)
				this.GetComponent<Text>().text = LocalizationManager.Instance.GetString(MissionManager.Instance.Mission.HelpText);
			else
			{
				Utils.GameMode menuMode = MissionManager.Instance.Mission.GameMode;
				switch (menuMode)
				{
				case Utils.GameMode.Classic:
					this.GetComponent<Text>().text = LocalizationManager.Instance.GetString("smash_opponents_head");
					break;
				case Utils.GameMode.Koth:
					this.GetComponent<Text>().text = LocalizationManager.Instance.GetString("koth_help_text");
					break;
				case Utils.GameMode.Football:
					this.GetComponent<Text>().text = LocalizationManager.Instance.GetString("soccer_help_text");
					break;
				default:
					this.GetComponent<Text>().text = LocalizationManager.Instance.GetString("smash_opponents_head");
					break;
				}
			}
		}
		else
		{
			// Without a mission, the mode comes from MatchSettings, and the switch uses the same
			// keys as the mission branch.
			Utils.GameMode mode = MatchSettings.Instance.gameMode;
			Debug.Log("Game Mode: " + mode.ToString());
			switch (mode)
			{
			case Utils.GameMode.Classic:
				this.GetComponent<Text>().text = LocalizationManager.Instance.GetString("smash_opponents_head");
				break;
			case Utils.GameMode.Koth:
				this.GetComponent<Text>().text = LocalizationManager.Instance.GetString("koth_help_text");
				break;
			case Utils.GameMode.Football:
				this.GetComponent<Text>().text = LocalizationManager.Instance.GetString("soccer_help_text");
				break;
			default:
				this.GetComponent<Text>().text = LocalizationManager.Instance.GetString("smash_opponents_head");
				break;
			}
		}
	}
}
