using UnityEngine;
using System;

[Serializable]
public struct TimedThemeEntry
{
    /// <summary>
    /// Unity serialises fields by name, so renaming one drops editor-set values.
    /// </summary>
    public int week;    // what week of the month would they be available for. Add 2 above the number described in the week of the month title below.
	public Utils.LevelTheme theme;
}
