/*
 * Collection button whose label is set to the localized "view" string on every Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionIAPButton : CollectionButton
{

    public override void Refresh()
    {
        base.Refresh();

        GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetString("view");
    }
}
