/*
 * Names one mission pool per themed stadium; ClassicStadium is 0, so it is the default value.
 */
namespace Serializer
{
    public enum MissionPoolType
    {
        ClassicStadium,
        AliensStadium,
        MotordromeStadium,
        HalloweenStadium,
        ChristmasStadium,
        DinosaursStadium,
        RobotsStadium,
        SummerStadium,
        HardcoreStadium
    }
}
