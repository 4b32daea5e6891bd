using Serializer;
using Utils;

public static class MissionPoolTypeExtensions
{
	/// <summary>
	/// The level theme of a stadium's mission pool; the hardcore stadium has no theme of its own and
	/// reads as Default.
	/// </summary>
	public static LevelTheme MissionPoolTypeToLevelTheme(this MissionPoolType poolType)
	{
		switch (poolType)
		{
			case MissionPoolType.AliensStadium:
				return LevelTheme.Alien;
			case MissionPoolType.MotordromeStadium:
				return LevelTheme.Motordrome;
			case MissionPoolType.HalloweenStadium:
				return LevelTheme.Halloween;
			case MissionPoolType.ChristmasStadium:
				return LevelTheme.Winter;
			case MissionPoolType.DinosaursStadium:
				return LevelTheme.Dinosaurs;
			case MissionPoolType.RobotsStadium:
				return LevelTheme.Robots;
			case MissionPoolType.SummerStadium:
				return LevelTheme.Summer2017;
			default:
				return LevelTheme.Default;
		}
	}
}
