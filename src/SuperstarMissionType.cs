using System.Collections;

/// <summary>
/// One kind of superstar (daily) mission with its themes for player 1, player 2 and both, and the
/// numbers its goal needs.
/// </summary>
public class SuperstarMissionType
{
	public SuperstarDataObjects.MissionTypes missionType;
	public Utils.GameMode gameMode;
	public string missionDescription;
	/// <summary>
	/// Lists of SuperstarMissionTheme.
	/// </summary>
	public ArrayList p1Themes;
	public ArrayList p2Themes;
	public ArrayList commonThemes;
	public int enemies;
	public int seconds;
	public int timeToSurvive;
	public int itemsToCollect;
	public string collectableLayout;
	public string collectableObject;
	public bool epic;
	public bool useInvisibleHelmetForP2;
}
