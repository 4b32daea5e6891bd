/*
 * Lobby player object kept across scene loads; the local player's instance reports that it is
 * ready to begin as soon as it starts.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LobbyPlayer : NetworkLobbyPlayer
{
    private void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    private void Start()
    {
        if(isLocalPlayer)
            SendReadyToBeginMessage();
    }
}
