/*
 * Tests the Wifi game search and the NTP time read. Search loads the menu and starts
 * NetworkConnector.FindGame from the info screen. Peer then replaces this side's discovery
 * broadcast with one carrying a chosen number and version, so the search reacts as if another
 * device were nearby. The tests check when an update is demanded and which side connects or hosts.
 * The NTP test answers a single request from a local UDP socket.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class NetworkRulesTests : GameTest
{
	/// <summary>Starts the Wifi search as the info screen does, with this side's number set.</summary>
	static MultiplayerInfoScreen Search(uint myNumber)
	{
		Load(Scenes.Menu);
		var info = GameObject.Find("MultiplayerInfoScreen").GetComponent<MultiplayerInfoScreen>();
		// Fresh Text components give the screen somewhere to write its messages, which the version
		// test reads back.
		info.mainText = new GameObject("Main", typeof(Text)).GetComponent<Text>();
		info.subText = new GameObject("Sub", typeof(Text)).GetComponent<Text>();
		GameManager.Instance.GetComponent<NetworkConnector>().FindGame(info.gameObject);
		// Set after FindGame so it replaces the number FindGame drew, for the comparisons with
		// peers.
		NetworkConnector.myNumber = myNumber;
		return info;
	}

	/// <summary>A peer's broadcast in place of this side's own, for two seconds.</summary>
	static int Peer(uint number, string version)
	{
		byte error;
		// Stops this side's own broadcast so the one started below is the only one heard; it is
		// not restarted afterwards.
		NetworkTransport.StopBroadcastDiscovery();
		// Port 0 lets the OS pick a free port; the returned host ID is what the second test
		// connects from.
		int host = NetworkTransport.AddHost(new HostTopology(new ConnectionConfig(), 1), 0);
		// UTF-16 JSON with the sender number and version. The broadcast key below is the current
		// multiplayer mode.
		byte[] msg = System.Text.Encoding.Unicode.GetBytes("{\"senderID\":" + number + ",\"version\":\"" + version + "\"}");
		NetworkTransport.StartBroadcastDiscovery(host, 47777, (int)GameManager.Instance.multiplayerSettings.multiplayerMode, 1, 1, msg, msg.Length, 1000, out error);
		Engine.Run(2f);
		return host;
	}

	[Fact]
	public void OlderPeerIsIgnoredAndNewerPeerEndsTheSearchWithTheUpdateScreen()
	{
		var info = Search(300);
		Peer(200, "1.23");
		// An older peer neither starts a server nor stops the transport, so the search goes on.
		Assert.False(NetworkServer.active);
		Assert.True(NetworkTransport.IsStarted);
		Peer(200, "1.25");
		Assert.Equal(LocalizationManager.Instance.GetString("update_required"), info.mainText.text);
		Assert.False(NetworkTransport.IsStarted);
		Assert.False(GameManager.Instance.GetComponent<NetworkConnector>().networkTransportStarted);
	}

	[Fact]
	public void LowerNumberAnswersThePeersConnectAndHigherNumberConnectsAndHosts()
	{
		byte error;
		Search(100);
		int peer = Peer(200, "1.24");
		Assert.False(NetworkManager.singleton.isNetworkActive);
		// This side starts networking only after the peer's host connects, and it does so as a
		// client, not a server.
		NetworkTransport.Connect(peer, "127.0.0.1", 47777, 0, out error);
		Engine.Frames(5);
		Assert.True(NetworkManager.singleton.isNetworkActive);
		Assert.False(NetworkServer.active);
		// The address is stored in its IPv4-mapped IPv6 form.
		Assert.Equal("::ffff:127.0.0.1", NetworkManager.singleton.networkAddress);

		Restart();
		// Its own broadcast, under the number FindGame drew, now reads as a peer's with a lower number.
		Search(uint.MaxValue);
		Engine.Run(2f);
		Assert.True(NetworkServer.active);
	}

	[Fact]
	public void NtpReplyTransmitTimestampIsReadAsLocalTime()
	{
		using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
		{
			var reply = new byte[48];
			// Seconds since 1900, the NTP epoch, reversed into big-endian order on a little-endian
			// host and written at byte 40, the transmit timestamp.
			BitConverter.GetBytes((uint)(new DateTime(2020, 1, 2, 3, 4, 5) - new DateTime(1900, 1, 1)).TotalSeconds).Reverse().ToArray().CopyTo(reply, 40);
			// The fraction's top bit is half a second, so the expected time carries 500 ms.
			reply[44] = 0x80;
			byte[] request = null;
			// A thread plays the server: it takes one datagram, keeps it, and answers its sender.
			// Join below makes request safe to read.
			var answer = new System.Threading.Thread(() => { IPEndPoint from = null; request = server.Receive(ref from); server.Send(reply, 48, from); });
			answer.Start();
			DateTime time = Networking.NtpClient.GetNetworkTime((IPEndPoint)server.Client.LocalEndPoint);
			answer.Join();
			// 27 is 0x1B, the NTP header byte for version 3 in client mode.
			Assert.Equal(27, request[0]);
			Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, 500, DateTimeKind.Utc).ToLocalTime(), DateTime.SpecifyKind(time, DateTimeKind.Local));
		}
	}
}
