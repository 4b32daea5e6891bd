/*
 * On startup, fills a localized label with one event price from the remote settings. The
 * serialized remoteValue picks the price, which is passed as the label's single format argument.
 */
using UnityEngine;

public class RemoteSettingValueInserter : MonoBehaviour
{
	private enum RemoteValue
	{
		EventCurrentDayCost,
		EventPreviousDayCost,
		EventFutureCostIncrease
	}

	[SerializeField]
	private RemoteValue remoteValue;

	private LocalizedLabel label;

	private void Start()
	{
		label = GetComponent<LocalizedLabel>();
		// A one-element argument array. If no case matches, the label receives an empty string.
		string[] value = new string[] { string.Empty };
		switch (remoteValue)
		{
			case RemoteValue.EventCurrentDayCost:
				// Concatenating string.Empty converts the value to its string form.
				value[0] = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePresentDay + string.Empty;
				break;
			case RemoteValue.EventPreviousDayCost:
				value[0] = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizePastDay + string.Empty;
				break;
			case RemoteValue.EventFutureCostIncrease:
				value[0] = SingletonBase<RemoteSettingsManager>.Instance.EventCalendarOpeningPrizeFutureIncrease + string.Empty;
				break;
			default:
				break;
		}
		label.SetKey(label.localizationKey, value);
	}
}
