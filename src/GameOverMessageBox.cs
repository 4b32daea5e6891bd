/*
 * Sets the headline and body texts, then activates its own object to show them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverMessageBox : MonoBehaviour
{
	[SerializeField]
	private Text _headline;

	[SerializeField]
	private Text _messageBody;

	public void Show(string headline, string messageBody)
	{
		_headline.text = headline;
		_messageBody.text = messageBody;
		gameObject.SetActive(true);
	}
}
