/*
 * Runs LAN matchmaking over the low-level transport. FindGame starts the transport, opens a
 * broadcasting host on any port and a listening host on broadcastPort, then polls events once per
 * frame in the PollNetwork coroutine. Each peer broadcasts a JSON message with a random ID and its
 * bundle version. When two peers of equal version hear each other, the one with the larger ID
 * connects and waits for the other to connect back. Once that handshake completes, the discovery
 * hosts are removed, the transport is restarted and StartGame hands the role and address to
 * NetworkManager.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;

public class NetworkConnector : MonoBehaviour
{
    /// <summary>
    /// True after this component calls NetworkTransport.Init and false after it calls Shutdown;
    /// FindGame leaves it unchanged if the transport was already running.
    /// </summary>
    public bool networkTransportStarted = false;

    /// <summary>
    /// Receive buffer size in bytes; because GetBytes spends two bytes per char, a message of up to
    /// 512 characters fits.
    /// </summary>
    const int networkMsgSize = 1024;

    /// <summary>
    /// Encoded broadcast payload, rebuilt by StartAsServer from broadcastData.
    /// </summary>
    byte[] msgOutBuffer;
    /// <summary>
    /// Allocated in FindGame before the coroutine starts, because every PollNetwork frame receives
    /// into it.
    /// </summary>
    byte[] msgInBuffer;

    /// <summary>
    /// The exact enumerator handed to StartCoroutine is kept so that StopMatchmaking(true) can stop
    /// it.
    /// </summary>
    IEnumerator pollCoroutine;

    GameObject searchScreen;

    /// <summary>
    /// Broadcast payload. senderID tells this peer's own broadcasts apart from others and breaks
    /// ties, and version is compared to decide whether two peers can play.
    /// </summary>
    [Serializable]
    private class NetworkMessage
    {
        public uint senderID;
        public string version;

        public string ToJson() { return JsonUtility.ToJson(this); }
    }

    [SerializeField]
    public int broadcastPort = 47777;
    [SerializeField]
    public int broadcastKey = 0;
    [SerializeField]
    public int broadcastVersion = 1;
    [SerializeField]
    public int broadcastSubVersion = 1;
    /// <summary>
    /// -1 means no host. StopMatchmaking removes only hosts with other IDs and then resets both to
    /// -1.
    /// </summary>
    private int serverHostId = -1;
    private int clientHostId = -1;

    private NetworkMessage broadcastData;

    /// <summary>
    /// Static, so all instances share it; FindGame draws a new value each time.
    /// </summary>
    public static uint myNumber = 0;

    /// <summary>
    /// PollNetwork keeps looping while this is false; PollNetwork's start and StopMatchmaking both
    /// reset it to false.
    /// </summary>
    public static bool gameFound = false;
    
    /// <summary>
    /// Handshake state for one PollNetwork run. HostRequestSent means this peer connected to a
    /// broadcaster and waits for it to connect back. ConnectedAsHost and ConnectedAsClient end the
    /// loop.
    /// </summary>
    class Matchmaking
    {
        public enum Status
        {
            Matchmaking,
            JoinRequestSent,
            HostRequestSent,
            ConnectedAsHost,
            ConnectedAsClient,
        }

        public Status status;
        public string connectionAddress;
        /// <summary>
        /// 0 means no deadline yet; PollNetwork sets it to Time.time + giveUpTime on the first
        /// frame the status is not Matchmaking.
        /// </summary>
        public float connectionTimer;
        public float giveUpTime = 5f;

        public Matchmaking()
        {
            status = Status.Matchmaking;
            connectionAddress = string.Empty;
        }
    }
    
    private void Awake()
    {
        // Keeps the object, its coroutine and its hosts alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void FindGame(GameObject searchScreen)
    {
        this.searchScreen = searchScreen;
        pollCoroutine = PollNetwork();

        if (!NetworkTransport.IsStarted)
        {
            NetworkTransport.Init();
            networkTransportStarted = true;
            Debug.Log("inited");
        }

        // The multiplayer mode, cast to int, becomes the broadcast key, so peers only hear
        // broadcasts from peers in the same mode.
        broadcastKey = (int)SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode;

        // Random ID. Only the peer with the larger ID starts a connection, so two peers don't both
        // initiate.
        myNumber = (uint)UnityEngine.Random.Range(0f, uint.MaxValue);

        broadcastData = new NetworkMessage()
        {
            senderID = myNumber,
            version = GameManager.CurrentBundleVersionWithoutBuildNumber(),
        };

        // broadcastData must be built before this call, since StartAsServer encodes it into the
        // outgoing payload.
        StartAsServer();

        msgInBuffer = new byte[networkMsgSize];

        StartAsClient();

        StartCoroutine(pollCoroutine);
    }

    /// <summary>
    /// Adds a one-connection host with one reliable channel on an OS-chosen port and broadcasts the
    /// payload to broadcastPort every 1000 ms. A failed broadcast start is only logged, and the
    /// method still returns true.
    /// </summary>
    public bool StartAsServer()
    {
        msgOutBuffer = GetBytes(broadcastData.ToJson());

        ConnectionConfig cc = new ConnectionConfig();
        cc.AddChannel(QosType.Reliable);
        HostTopology topology = new HostTopology(cc, 1);
        serverHostId = NetworkTransport.AddHost(topology, 0); // 0 = any port
        if (serverHostId == -1)
        {
            Debug.LogError("NetworkDiscovery StartAsServer - addHost failed");
            return false;
        }

        byte error;
        if (!NetworkTransport.StartBroadcastDiscovery(serverHostId,
            broadcastPort, broadcastKey, broadcastVersion, broadcastSubVersion,
            msgOutBuffer, msgOutBuffer.Length, 1000, out error))
        {
            Debug.LogError("NetworkDiscovery StartBroadcast failed err: " + error);
        }

        Debug.Log("StartAsServer Discovery broadcasting");
        return true;
    }

    /// <summary>
    /// Copies the raw UTF-16 code units, two bytes per char; for example "{}" becomes 4 bytes.
    /// GetString reverses this.
    /// </summary>
    static byte[] GetBytes(string str)
    {
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    /// <summary>
    /// Binds to broadcastPort, the port peers broadcast to and also the port their Connect calls
    /// target. This one host therefore both hears discovery and accepts connections. The
    /// credentials limit it to broadcasts with a matching key, version and subversion, and their
    /// error result is not checked.
    /// </summary>
    public bool StartAsClient()
    {
        ConnectionConfig cc = new ConnectionConfig();
        cc.AddChannel(QosType.Reliable);
        HostTopology topology = new HostTopology(cc, 1);
        clientHostId = NetworkTransport.AddHost(topology, broadcastPort);
        if (clientHostId == -1)
        {
            Debug.LogError("NetworkDiscovery StartAsClient - addHost failed");
            return false;
        }

        byte error;
        NetworkTransport.SetBroadcastCredentials(clientHostId,
            broadcastKey, broadcastVersion, broadcastSubVersion, out error);

        Debug.Log("StartAsClient Discovery listening");
        return true;
    }

    System.Collections.IEnumerator PollNetwork()
    {
        Matchmaking matchmaking = new Matchmaking();

        gameFound = false;
        while (!gameFound)
        {
            // Yields before each Receive, so at most one transport event is handled per frame.
            yield return null;

            int outHostId, connectionId, channelId, receivedSize;
            byte error;
            NetworkEventType networkEvent = NetworkTransport.Receive(out outHostId, out connectionId, out channelId, msgInBuffer, networkMsgSize, out receivedSize, out error);

            if (networkEvent == NetworkEventType.BroadcastEvent)
            {
                // Broadcasts are ignored while a handshake is in progress.
                if (matchmaking.status == Matchmaking.Status.Matchmaking)
                {
                    // Reads the payload and sender address from the listening host; receivedSize
                    // is overwritten with the broadcast message length.
                    NetworkTransport.GetBroadcastConnectionMessage(clientHostId, msgInBuffer, networkMsgSize, out receivedSize, out error);
                    string senderAddress;
                    int senderPort;
                    NetworkTransport.GetBroadcastConnectionInfo(clientHostId, out senderAddress, out senderPort, out error);


                    string strData = GetString(msgInBuffer, receivedSize);

                    NetworkMessage msg;
                    try
                    {
                        msg = JsonUtility.FromJson<NetworkMessage>(strData);
                        if (msg.senderID == myNumber) // It's me!
                        {
                            Debug.Log("listener got broadcast: it was my own. Data: " + strData);

                        }
                        else
                        {
                            Debug.Log("listener got broadcast: it was someone elses. Data: " + strData);

                            int result = SingletonBase<PlayerDataManager>.Instance.CompareVersion(GameManager.CurrentBundleVersionWithoutBuildNumber(), msg.version);

                            if (result < 0) // My version is older!
                            {
                                if (searchScreen != null)
                                    searchScreen.GetComponent<MultiplayerInfoScreen>().ShowVersionMismatchScreen();

                                // An older local version ends the search: hosts are removed, the
                                // transport is shut down and the coroutine exits without calling
                                // StartGame.
                                StopMatchmaking(false);
                                NetworkTransport.Shutdown();
                                networkTransportStarted = false;
                                yield break;
                            }
                            else if (result == 0 && myNumber > msg.senderID) // Equal version
                            {
                                // Connects from the broadcasting host to the other peer's
                                // listening port, and keeps the address so the reply can be
                                // matched.
                                connectionId = NetworkTransport.Connect(serverHostId, senderAddress, broadcastPort, 0, out error);
                                if ((NetworkError)error == NetworkError.Ok)
                                {
                                    matchmaking.status = Matchmaking.Status.HostRequestSent;
                                    Debug.Log("Connected. ConnectionId: " + connectionId + " --- Address " + senderAddress);

                                    matchmaking.connectionAddress = senderAddress;
                                }
                                else
                                {
                                    Debug.Log("Error connecting. ConnectionId: " + connectionId + " Error: " + error);
                                    matchmaking.status = Matchmaking.Status.Matchmaking;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // A payload JsonUtility can't parse, or any other exception in this block,
                        // is logged and skipped, and polling continues.
                        Debug.Log("Got weird data: " + strData);
                        msg = null;
                    }
                }
            }
            else if (networkEvent == NetworkEventType.ConnectEvent)
            {
                // Either the reply to this peer's own request or an incoming request from a
                // larger-ID peer.
                Debug.Log("Someone connected to me");

                int senderPort2;
                string senderAddress2;
                NodeID instigatingNode;
                NetworkID networkID;

                NetworkTransport.GetConnectionInfo(outHostId, connectionId, out senderAddress2, out senderPort2, out networkID, out instigatingNode, out error);

                if (matchmaking.status == Matchmaking.Status.HostRequestSent)
                {
                    // Only a connection from the address this peer connected to completes the
                    // handshake as host; connections from other addresses are logged and ignored.
                    if (senderAddress2.Equals(matchmaking.connectionAddress))
                    {
                        Debug.Log("Client answered. hes ip is " + senderAddress2);

                        matchmaking.status = Matchmaking.Status.ConnectedAsHost;

                        // break leaves the while loop directly, skipping the timeout check, and
                        // goes on to teardown and StartGame.
                        break;
                    }
                    else
                    {
                        Debug.Log("Someone else tried to connect from " + senderAddress2 + " -- Waiting connection from " + matchmaking.connectionAddress);
                    }
                }
                else if (matchmaking.status == Matchmaking.Status.Matchmaking)
                {
                    // The smaller-ID peer answers by connecting back to the sender's broadcastPort
                    // and becomes the client, so the larger-ID peer ends up hosting.
                    Debug.Log("Host is suggesting a game. respond.");

                    connectionId = NetworkTransport.Connect(serverHostId, senderAddress2, broadcastPort, 0, out error);
                    if ((NetworkError)error == NetworkError.Ok)
                    {
                        Debug.Log("Connected. ConnectionId: " + connectionId + " --- Address " + senderAddress2);

                        matchmaking.connectionAddress = senderAddress2;
                        matchmaking.status = Matchmaking.Status.ConnectedAsClient;

                        break;
                    }
                    else
                    {
                        Debug.Log("Error connecting. ConnectionId: " + connectionId + " Error: " + error);
                    }
                }
            }

            // Timeout example: the status changes at Time.time 10, so the deadline is 15. With no
            // matching reply after 15, the address and timer are cleared and broadcasts are
            // considered again.
            if (matchmaking.status != Matchmaking.Status.Matchmaking)
            {
                if (matchmaking.connectionTimer == 0)
                {
                    matchmaking.connectionTimer = Time.time + matchmaking.giveUpTime;
                }

                if (Time.time > matchmaking.connectionTimer)
                {
                    Debug.Log("Too long. Did not listen");
                    matchmaking.connectionAddress = string.Empty;
                    matchmaking.connectionTimer = 0f;
                    matchmaking.status = Matchmaking.Status.Matchmaking;
                }
            }
        }

        // Discovery is torn down and the transport is shut down. It is reinitialised a frame
        // later, and StartGame runs one more frame after that, so NetworkManager starts on a fresh
        // transport.
        StopMatchmaking(false);
        NetworkTransport.Shutdown();
        networkTransportStarted = false;

        yield return null;
        NetworkTransport.Init();
        networkTransportStarted = true;

        yield return null;

        StartGame(matchmaking);
    }

    /// <summary>
    /// The client connects to the stored address and records its connection ID, or 0 when it has no
    /// connection. The host records its local connection ID. Any other status throws.
    /// </summary>
    void StartGame(Matchmaking matchmaking)
    {
        if (matchmaking.status == Matchmaking.Status.ConnectedAsClient)
        {
            // Only the address is set; the port comes from NetworkManager's own settings, not
            // broadcastPort.
            NetworkManager.singleton.networkAddress = matchmaking.connectionAddress;
            NetworkClient client = NetworkManager.singleton.StartClient();

            if (client.connection != null)
                SingletonBase<GameManager>.Instance.multiplayerSettings.hostID = client.connection.connectionId;
            else
            {
                SingletonBase<GameManager>.Instance.multiplayerSettings.hostID = 0;
                Debug.Log("client.connection was NULL, setting connection ID to 0");
            }

            Debug.Log("Started client");
        }
        else if (matchmaking.status == Matchmaking.Status.ConnectedAsHost)
        {
            SingletonBase<GameManager>.Instance.multiplayerSettings.hostID = NetworkManager.singleton.StartHost().connection.connectionId;

            Debug.Log("Started host");
        }
        else
        {
            throw new Exception("Matchmaking status error");
        }
    }

    /// <summary>
    /// force also stops the coroutine; PollNetwork passes false because it is calling from inside
    /// the coroutine. Repeat calls skip host removal, because the IDs are already -1.
    /// </summary>
    public void StopMatchmaking(bool force)
    {
        if (force && pollCoroutine != null)
            StopCoroutine(pollCoroutine);

        if (clientHostId != -1)
            NetworkTransport.RemoveHost(clientHostId);

        if (serverHostId != -1)
            NetworkTransport.RemoveHost(serverHostId);

        if (NetworkTransport.IsBroadcastDiscoveryRunning())
            NetworkTransport.StopBroadcastDiscovery();

        clientHostId = -1;
        serverHostId = -1;

        gameFound = false;

        Debug.Log("Stopped Wifi matchmaking");
    }

    /// <summary>
    /// Inverse of GetBytes: size bytes are read as UTF-16 code units, so 4 bytes give 2 chars.
    /// </summary>
    static string GetString(byte[] bytes, int size)
    {
        char[] chars = new char[size / sizeof(char)];
        System.Buffer.BlockCopy(bytes, 0, chars, 0, size);

        return new string(chars);
    }
}
