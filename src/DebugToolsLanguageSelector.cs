/*
 * Builds one debug button per localization language, sorted with "None" last, each loading its
 * language and reloading the debug content tabs.
 */
using System;
using System.Timers;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;

public class DebugToolsLanguageSelector : MonoBehaviour
{
	public GameObject buttonTemplate;
	
	void Start()
	{
		String[] languages = Enum.GetNames(typeof(LocalizationManager.Languages));
		Array.Sort(languages, CompareLanguage);
		int i = Array.IndexOf(languages, "None");
		for (int j = 0; j < languages.Length; j++)
		{
			string name = languages[j];
			string originalLanguage = languages[j];
			// A name such as "ChineseX" becomes "X Chinese" for display only.
			if (name.StartsWith("Chinese"))
			{
				string s1 = name.Substring(0, "Chinese".Length);
				string s2 = name.Substring("Chinese".Length, name.Length - s1.Length);
				name = s2 + " " + s1;
			}
			
			GameObject button = Instantiate(buttonTemplate);
			button.transform.SetParent(this.gameObject.transform,false);
			button.GetComponentInChildren<Text>().text = name;
			button.GetComponent<Button>().onClick.AddListener(() => { 
				// Uses the unchanged enum name captured for this iteration, so each button loads
				// its own language.
				LocalizationManager.Instance.LoadLanguage(originalLanguage);
				DebugToolsBehaviour.Instance.ReloadContentTabs();
			});
		}
	}
	
	/// <summary>
	/// "None" sorts after every other name; the rest compare as plain strings.
	/// </summary>
	private static int CompareLanguage(string s1, string s2)
	{
		if (s1.Equals("None")) return 1;
		if (s2.Equals("None")) return -1;
		return String.Compare(s1, s2);
	}
}
