using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Serializer;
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
		info.mainText = new GameObject("Main", typeof(Text)).GetComponent<Text>();
		info.subText = new GameObject("Sub", typeof(Text)).GetComponent<Text>();
		GameManager.Instance.GetComponent<NetworkConnector>().FindGame(info.gameObject);
		NetworkConnector.myNumber = myNumber;
		return info;
	}

	/// <summary>A peer's broadcast in place of this side's own, for two seconds.</summary>
	static int Peer(uint number, string version)
	{
		byte error;
		NetworkTransport.StopBroadcastDiscovery();
		int host = NetworkTransport.AddHost(new HostTopology(new ConnectionConfig(), 1), 0);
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
		NetworkTransport.Connect(peer, "127.0.0.1", 47777, 0, out error);
		Engine.Frames(5);
		Assert.True(NetworkManager.singleton.isNetworkActive);
		Assert.False(NetworkServer.active);
		Assert.Equal("::ffff:127.0.0.1", NetworkManager.singleton.networkAddress);

		Engine.Reset();
		Scenes.Register();
		// Its own broadcast, under the number FindGame drew, now reads as a peer's with a lower number.
		Search(uint.MaxValue);
		Engine.Run(2f);
		Assert.True(NetworkServer.active);
	}

	[Fact]
	public void SyncListIsReplacedByTheInitialStateAndDeltaCarriesOnlyTheRotation()
	{
		SyncTransform from = Sync(2), to = Sync(3);
		from.NetworkoriginalRotation = 30f;
		var writer = new NetworkWriter();
		Assert.True(from.OnSerialize(writer, true));
		to.OnDeserialize(new NetworkReader(writer.ToArray()), true);
		Assert.Equal(30f, to.originalRotation);
		Assert.Equal(List(from).ToArray(), List(to).ToArray());
		from.NetworkoriginalRotation = 45f;
		writer = new NetworkWriter();
		Assert.True(from.OnSerialize(writer, false));
		List(to).Clear();
		to.OnDeserialize(new NetworkReader(writer.ToArray()), false);
		Assert.Equal(45f, to.originalRotation);
		Assert.Empty(List(to));
	}

	static SyncTransform Sync(int items)
	{
		var s = new GameObject("S", typeof(SyncTransform)).GetComponent<SyncTransform>();
		for (int i = 1; i <= items; i++)
			List(s).Add(new SyncTransform.TransformInfo { position = new Vector2(i, -i), velocity = new Vector3(i, 3, 0), rotation = 10 * i, angularVelocity = -i });
		return s;
	}

	static SyncTransform.MySyncList List(SyncTransform s) { return (SyncTransform.MySyncList)typeof(SyncTransform).GetField("syncedTransforms", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(s); }

	[Fact]
	public void ServerTimeFallsBackToTheSavedReferenceThenToDeviceTime()
	{
		var data = new PlayerDataObject();
		Set(new GameObject("Data", typeof(PlayerDataManager)).GetComponent<PlayerDataManager>(), "<PlayerData>k__BackingField", data);
		// Made without its constructor, which starts the thread that polls pool.ntp.org.
		var time = (TimeManager)FormatterServices.GetUninitializedObject(typeof(TimeManager));
		Set(time, "_lock", new object());
		long uptime = Environment.TickCount & int.MaxValue;
		var saved = new DateTime(2001, 1, 1);
		data.networkDateTimeReference = saved;
		data.processorTimeReference = uptime - 5000;
		Assert.InRange((time.GetServerOrDeviceTime() - saved).TotalSeconds, 5, 6);
		Assert.InRange((data.networkDateTimeReference - saved).TotalSeconds, 5, 6);
		Assert.InRange(data.processorTimeReference, uptime, uptime + 1000);
		data.processorTimeReference = uptime + 100000;
		Assert.InRange(time.GetServerOrDeviceTime(), DateTime.Now.AddSeconds(-1), DateTime.Now);
		data.networkDateTimeReference = DateTime.MinValue;
		data.processorTimeReference = 0;
		Assert.InRange(time.GetServerOrDeviceTime(), DateTime.Now.AddSeconds(-1), DateTime.Now);
		Set(time, "_lastServerTime", saved);
		Set(time, "_lastSuccessfulNetworkTimePoll", uptime - 2000);
		Assert.InRange((time.GetServerOrDeviceTime() - saved).TotalSeconds, 2, 3);
		Assert.InRange((data.networkDateTimeReference - saved).TotalSeconds, 2, 3);
	}

	[Fact]
	public void NtpReplyTransmitTimestampIsReadAsLocalTime()
	{
		using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
		{
			var reply = new byte[48];
			BitConverter.GetBytes((uint)(new DateTime(2020, 1, 2, 3, 4, 5) - new DateTime(1900, 1, 1)).TotalSeconds).Reverse().ToArray().CopyTo(reply, 40);
			reply[44] = 0x80;
			byte[] request = null;
			var answer = new System.Threading.Thread(() => { IPEndPoint from = null; request = server.Receive(ref from); server.Send(reply, 48, from); });
			answer.Start();
			DateTime time = Networking.NtpClient.GetNetworkTime((IPEndPoint)server.Client.LocalEndPoint);
			answer.Join();
			Assert.Equal(27, request[0]);
			Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, 500, DateTimeKind.Utc).ToLocalTime(), DateTime.SpecifyKind(time, DateTimeKind.Local));
		}
	}

	[Serializable]
	class OldSave
	{
		public int coins = 7;
		public Utils.SerializableSet<int> openCarIds = new Utils.SerializableSet<int> { 3, 4 };
		public string removedLater = "gone";
	}

	/// <summary>Writes OldSave as the older build's PlayerDataObject, from its assembly.</summary>
	class AsOldBuild : SerializationBinder
	{
		public override Type BindToType(string assembly, string name) { return null; }
		public override void BindToName(Type type, out string assembly, out string name)
		{
			assembly = type == typeof(OldSave) ? "Assembly-CSharp" : null;
			name = assembly == null ? null : "Serializer.PlayerDataObject";
		}
	}

	[Fact]
	public void SaveReadsAnOlderLayoutAndStopsAtTheEndOfAShorterSaveWrittenOverALongerOne()
	{
		var stream = new MemoryStream();
		new BinaryFormatter { Binder = new AsOldBuild() }.Serialize(stream, new OldSave());
		var old = new PlayerDataDeserializer().DeserializeBytes(stream.ToArray());
		Assert.Equal(7, old.coins);
		Assert.True(old.openCarIds.SetEquals(new[] { 3, 4 }));
		Assert.Equal(0, old.bolts);
		Assert.Null(old.MissionSaves);

		var longer = new PlayerDataObject { coins = 1 };
		longer.seenGuideItems.UnionWith(Enumerable.Range(0, 300).Select(i => "guide" + i));
		stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, longer);
		stream.Position = 0;
		new BinaryFormatter().Serialize(stream, new PlayerDataObject { coins = 2 });
		Assert.True(stream.Position < stream.Length);
		stream.Position = 0;
		var read = (PlayerDataObject)new Utils.Binary.AheadBinaryFormatter().Deserialize(stream);
		Assert.Equal(2, read.coins);
		Assert.Empty(read.seenGuideItems);
	}
}
