/// <summary>
/// Describes a multiplayer disconnection: the error, whether the local side was host, and whether
/// it disconnected itself.
/// </summary>
public struct DisconnectionInfo
{
    public MultiplayerErrors error;
    public bool wasHost;
    public bool disconnectedMyself;
}
