/*
 * Creates the probabilities dialog, fills it with the inspector-set rarity keys, percentages and
 * description key, and queues it for display.
 */
using UnityEngine;

public class ProbabilitiesInfoButton : MonoBehaviour
{
	public string[] Rarities;
	public int[] Probabilities;
	public string Description = "以下是各收藏道 具的获奖概率";

	public void ShowInfo()
	{
		InfoProbabilitiesDialog dialog = (InfoProbabilitiesDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoProbabilities);

		dialog.SetUp(Rarities, Probabilities, Description);
		DADialogManager.Instance.QueueDialogue(dialog);
	}
}
