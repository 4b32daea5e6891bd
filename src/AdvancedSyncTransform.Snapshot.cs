/*
 * Pairs an array of synced bodies' states with the time, as a float, that they describe.
 */
using UnityEngine.Networking;

public partial class AdvancedSyncTransform : SyncTransform
{
	public partial struct Snapshot
	{
		public TransformInfo[] transforms;

		public float time;

		public Snapshot(TransformInfo[] transforms, float time)
		{
			this.transforms = transforms;
			this.time = time;
		}
	}
}
