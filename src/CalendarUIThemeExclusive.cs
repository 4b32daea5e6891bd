/*
 * Shows this object's children only while the active theme's name equals showInThisTheme,
 * rechecking on every enable or when RefreshSlotTheme is called.
 */
using UnityEngine;

public class CalendarUIThemeExclusive : MonoBehaviour {
	
	[SerializeField] private string showInThisTheme = string.Empty;
	
	public void OnEnable() {
		RefreshSlotTheme();
	}
	
	public void RefreshSlotTheme() {
		ThemeManager tm = SingletonBase<GameManager>.Instance.ThemeManager;
		
		bool showThisSlot = false;
		// An empty theme name never matches, so such a slot stays hidden in every theme.
		if (tm.Theme.themeName == showInThisTheme && showInThisTheme != string.Empty)
			showThisSlot = true;
		
		foreach (Transform child in this.transform)
			child.gameObject.SetActive(showThisSlot);
	}
}
