/*
 * A Text component that applies the current localized font family on Start.
 */
using UnityEngine.UI;

public class LocalizedText : Text
{
	protected override void Start()
	{
        base.Start();
	    font = LocalizationManager.Instance.GetCurrentFontFamily();
	}
}
