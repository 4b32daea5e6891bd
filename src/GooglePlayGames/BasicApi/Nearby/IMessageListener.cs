namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Receive messages from a Nearby-connected endpoint. This corresponds to the
    /// Android PayloadCallback with only support for Bytes payloads.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Called when a payload of bytes is received from a remote endpoint.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        /// <param name="data">Data.</param>
        /// <param name="isReliableMessage">If set to <c>true</c> is reliable message.</param>
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        /// <summary>
        /// Called when a remote endpoint disconnected before a Nearby connection could be made.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
