using UnityEngine.Networking;

[NetworkSettings(channel = 2)]
public partial class AdvancedSyncTransform : SyncTransform
{
	public partial struct Snapshot
	{
		/// <summary>
		/// Stores the caller's array itself, not a copy, so later writes to it show here.
		/// </summary>
		public Snapshot(TransformInfo[] transforms, float time)
		{
			this.transforms = transforms;
			this.time = time;
		}
	}
}
