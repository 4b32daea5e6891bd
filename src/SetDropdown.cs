using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SetDropDown : MonoBehaviour
{
	private Dropdown _drop;

	// Use this for initialization
	void Start()
	{
		// disable dropdown for release games.
		if (UnityEngine.Debug.isDebugBuild == false)
		{
			return;
		}

		_drop = GetComponent<Dropdown>();

		// Option order follows the Languages enum, so an option's index is the enum value cast to
		// int.
		foreach (var item in System.Enum.GetValues(typeof(LocalizationManager.Languages)))
		{
			_drop.options.Add(new Dropdown.OptionData(item.ToString()));
		}

		// mute the persistent listener while setting the initial value
		_drop.onValueChanged.SetPersistentListenerState(0, UnityEventCallState.Off);
		_drop.value = (int)SingletonBase<LocalizationManager>.Instance.GetCurrentLanguage();
		_drop.onValueChanged.SetPersistentListenerState(0, UnityEventCallState.RuntimeOnly);
	}
}
