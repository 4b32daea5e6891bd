/*
 * Networked component with no synced state: serialization writes nothing and returns false;
 * deserialization reads nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SpawnManager : NetworkBehaviour {

    private void UNetVersion()
    {
    }

	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }
	public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
