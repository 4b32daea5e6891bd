/// <summary>
/// Bundle version of this build. In the original project an editor script regenerates this class
/// from the player settings at build time.
/// </summary>
public static class CurrentBundleVersion
{
	// Plain stand-in values: 1.24 is the newest version that PlayerDataManager's save fixes test
	// for, so a new save is not treated as an older one.
	public static readonly string version = "1.24";
	public static readonly string build = "";
}
