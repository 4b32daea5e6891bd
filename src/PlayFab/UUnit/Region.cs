/*
 * Same members in the same order as PlayFab.ClientModels.Region, so casts match by name.
 */
namespace PlayFab.UUnit
{
    public enum Region
    {
        USCentral,
        USEast,
        EUWest,
        Singapore,
        Japan,
        Brazil,
        Australia
    }
}
