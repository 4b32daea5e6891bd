using System.Collections;

/// <summary>
/// One theme a superstar (daily) mission can draw its cars, helmets and levels from. A null pool
/// leaves that part of the mission to the other themes.
/// </summary>
public class SuperstarMissionTheme
{
	public enum CarSize
	{
		TINY,
		SMALL,
		NORMAL,
		BIG,
		HUGE,
		GIANT
	}

	public string name;
	public ArrayList carPool;
	public ArrayList helmetPool;
	public ArrayList levelPool;
	/// <summary>
	/// Bigger cars make a mission ask for fewer enemies. Themes that don't set it have normal cars.
	/// </summary>
	public CarSize carSize = CarSize.NORMAL;
	/// <summary>
	/// Collector themes: the spawner layout of the level and how many items it holds.
	/// </summary>
	public string collectableLayout;
	public int maxAmountOfCollectables;
	public bool epic;
	/// <summary>
	/// The level pool is used as given, not mixed with other themes' levels.
	/// </summary>
	public bool forcedLevelPool;
}
