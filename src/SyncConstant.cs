/*
 * Sends an object's z rotation from the server to clients at most once per 0.1 s of real time, on
 * network channel 2.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 2)]

public class SyncConstant : NetworkBehaviour {
    public GameObject observable;
    float syncInterval = 0.1f;
    float nextTransmitTime = 0, networkRotation;


    void Update()
    {
        if (NetworkServer.active)
        {
            TransmitData();
        }
    }

    [Server]
    private void TransmitData()
    {
        var time = Time.realtimeSinceStartup;
        if (time > nextTransmitTime)
        {
            nextTransmitTime = time + syncInterval;
            RpcTransmitData(observable.transform.eulerAngles.z);
            Debug.Log("Sending rotation:" + observable.transform.eulerAngles.z + " at:" + time);
        }
    }

    [ClientRpc]
    void RpcTransmitData(float rotation)
    {
        // The host also runs this RPC, so it skips applying its own value.
        if (!NetworkServer.active && observable != null)
        {
            observable.transform.rotation = Quaternion.Euler(0f, 0f, rotation);
            Debug.Log("receiving rotation:" + observable.transform.rotation.z + " at:" + Time.realtimeSinceStartup);
        }
    }
}
