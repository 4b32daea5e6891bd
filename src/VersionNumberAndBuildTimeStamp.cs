/// <summary>
/// Holds the version label text as a compile-time constant string for VersionNumberLabel.
/// </summary>
public class VersionNumberAndBuildTimeStamp
{
    public const string VERSION_NUMBER = "v1.72.1 13-08-2018 14:08";
}
