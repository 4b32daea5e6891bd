using UnityEngine;

public static class MultiplayerUtilities
{
	/// <summary>
	/// Mirrors the background on x. The client's camera is mirrored (CameraFlipper), so mirroring
	/// the background as well makes the client see it the way the host does. Returns the same
	/// background.
	/// </summary>
	public static ArenaBackground FlipBackground(ArenaBackground background)
	{
		Transform t = background.transform;
		Vector3 scale = t.localScale;
		t.localScale = new Vector3(-scale.x, scale.y, scale.z);
		return background;
	}
}
