/*
 * Holds the text and the button callback for a sliding bar and applies them when the object is
 * enabled. Init or setButtonDelegate must be called before enabling. OnEnable writes the stored
 * strings and wires the delegate to the button. OnDisable drops the delegate and every button
 * listener, so each enable starts with at most one listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Slider : MonoBehaviour
{
	public delegate void BtnDelegate();
	private BtnDelegate btnDelegate;
	public GameObject contentTextObj;
	public GameObject descriptionTextObj;
	public GameObject buttonObj;
	public GameObject badge;
	string content;
	string description;
	
	void OnEnable()
	{
		if (contentTextObj != null)
		{
			contentTextObj.GetComponent<Text>().text = content;
		}
		if (descriptionTextObj != null)
			descriptionTextObj.GetComponent<Text>().text = description;

		if (buttonObj != null && btnDelegate != null)
		{
			Button btn = buttonObj.GetComponent<Button>();
			// The listener reads the field at click time, so a delegate set through
			// setButtonDelegate while the bar is enabled is the one that runs.
			btn.onClick.AddListener(
				delegate {
					btnDelegate();
				}
			);
		}
	}
	
	void OnDisable()
	{
		btnDelegate = null;
		if (buttonObj != null)
		{
			buttonObj.GetComponent<Button>().onClick.RemoveAllListeners();
		}
	}

	public void Init(string content = "", string description = "", BtnDelegate btnDelegate = null)
	{
		this.content = content;
		this.description = description;
		this.btnDelegate = btnDelegate;
	}

	public void setButtonDelegate(BtnDelegate btnDelegate)
	{
		this.btnDelegate = btnDelegate;
	}
}
