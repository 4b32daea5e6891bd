/*
 * Inspector-set pairing of a level theme with an integer priority, exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public struct ThemePriority
{
	[SerializeField]
	private Utils.LevelTheme _theme;
	[SerializeField]
	private int _priority;

	public Utils.LevelTheme Theme { get { return _theme;} }
	public int Priority { get { return _priority;} }
}
