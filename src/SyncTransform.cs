using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 2)]
public partial class SyncTransform : NetworkBehaviour
{
	/// <summary>
	/// One synced body: its position, rotation (z in degrees), velocity and angular velocity.
	/// </summary>
	public struct TransformInfo
	{
		public Vector2 position;
		public Vector3 velocity;
		public float rotation;
		public float angularVelocity;
	}

	/// <summary>
	/// Items are written and read field by field, so SerializeItem and DeserializeItem must keep
	/// the same order and the same types.
	/// </summary>
	public class MySyncList : SyncListStruct<TransformInfo>
	{
		public override void SerializeItem (NetworkWriter writer, TransformInfo item)
		{
			writer.Write(item.position);
			writer.Write(item.velocity);
			writer.Write(item.rotation);
			writer.Write(item.angularVelocity);
		}

		public override TransformInfo DeserializeItem (NetworkReader reader)
		{
			return new TransformInfo() { 
				position = reader.ReadVector2(),
				velocity = reader.ReadVector3(),
				rotation = reader.ReadSingle(),
				angularVelocity = reader.ReadSingle()
			};
		}
	}

	/// <summary>
	/// Seconds between two sends from the server.
	/// </summary>
	public float transmitInterval = 0.1f; // the 0.1 s a network frame lasts in Multiplayer.RegisterHelmetHit
	/// <summary>
	/// When set, angular velocities are sent and applied as well.
	/// </summary>
	public bool syncAngularVelocities = true;
	/// <summary>
	/// How far, from 0 to 1, a client has moved from the previous received frame to the latest.
	/// </summary>
	public float networkFrameDone;
	/// <summary>
	/// The player whose car this syncer moves, where the car's spawner sets it; 0 otherwise.
	/// </summary>
	public int playerNumber;

	/// <summary>
	/// Z rotation of the object on the server when spawned; clients start from it.
	/// </summary>
	[SyncVar] public float originalRotation;

	/// <summary>
	/// Sent with the object's full state; GeneratedNetworkCode reads and writes it.
	/// </summary>
	MySyncList syncedTransforms = new MySyncList();

	protected MyNetworkManager networkManager;
	/// <summary>
	/// The synced bodies; the same prefab gives the same order on server and client.
	/// </summary>
	protected List<GameObject> children;
	protected TransformInfo[] startTransforms;

	private TransformInfo[] _fromTransforms;
	private TransformInfo[] _toTransforms;
	private float _nextTransmitTime;

	/// <summary>
	/// Collects every body under this object, or the object itself when it has none.
	/// </summary>
	protected virtual void Awake()
	{
		networkManager = (MyNetworkManager)NetworkManager.singleton;
		children = new List<GameObject>();
		foreach (Rigidbody2D body in GetComponentsInChildren<Rigidbody2D>())
		{
			children.Add(body.gameObject);
		}
		if (children.Count == 0)
		{
			children.Add(gameObject);
		}
	}

	/// <summary>
	/// Clients first turn the object to the server's spawn rotation, then both sides record where
	/// the bodies start.
	/// </summary>
	protected virtual void Start()
	{
		if (!isServer)
		{
			transform.rotation = Quaternion.Euler(0f, 0f, originalRotation);
		}
		startTransforms = ReadTransforms();
		_fromTransforms = startTransforms;
		_toTransforms = startTransforms;
	}

	/// <summary>
	/// The server sends every transmitInterval seconds of real time; clients move toward what they
	/// received.
	/// </summary>
	void Update()
	{
		if (isServer)
		{
			TransmitTransforms();
		}
		else if (NetworkClient.active)
		{
			LerpPosition();
		}
	}

	TransformInfo[] ReadTransforms()
	{
		TransformInfo[] infos = new TransformInfo[children.Count];
		for (int i = 0; i < children.Count; i++)
		{
			Transform t = children[i].transform;
			infos[i].position = t.position;
			infos[i].rotation = t.eulerAngles.z;
			Rigidbody2D body = children[i].GetComponent<Rigidbody2D>();
			if (body != null)
			{
				infos[i].velocity = body.velocity;
				infos[i].angularVelocity = body.angularVelocity;
			}
		}
		return infos;
	}

	[Server]
	private void TransmitTransforms()
	{
		float time = Time.realtimeSinceStartup;
		if (time < _nextTransmitTime)
		{
			return;
		}
		_nextTransmitTime = time + transmitInterval;

		TransformInfo[] infos = ReadTransforms();
		float[] positionsX = new float[infos.Length];
		float[] positionsY = new float[infos.Length];
		float[] rotations = new float[infos.Length];
		float[] velocitiesX = new float[infos.Length];
		float[] velocitiesY = new float[infos.Length];
		float[] angularVelocities = new float[infos.Length];
		for (int i = 0; i < infos.Length; i++)
		{
			positionsX[i] = infos[i].position.x;
			positionsY[i] = infos[i].position.y;
			rotations[i] = infos[i].rotation;
			velocitiesX[i] = infos[i].velocity.x;
			velocitiesY[i] = infos[i].velocity.y;
			angularVelocities[i] = infos[i].angularVelocity;
		}
		if (syncAngularVelocities)
		{
			RpcSetTransformsAndAngularVelocities(positionsX, positionsY, rotations, velocitiesX, velocitiesY, angularVelocities);
		}
		else
		{
			RpcSetTransforms(positionsX, positionsY, rotations, velocitiesX, velocitiesY);
		}
	}

	[ClientRpc]
	void RpcSetTransforms(float[] positionsX, float[] positionsY, float[] rotations, float[] velocitiesX, float[] velocitiesY)
	{
		SetTransforms(positionsX, positionsY, rotations, velocitiesX, velocitiesY);
	}

	[ClientRpc]
	void RpcSetTransformsAndAngularVelocities(float[] positionsX, float[] positionsY, float[] rotations, float[] velocitiesX, float[] velocitiesY, float[] angularVelocities)
	{
		SetTransforms(positionsX, positionsY, rotations, velocitiesX, velocitiesY);
		if (isServer)
		{
			return;
		}
		for (int i = 0; i < children.Count; i++)
		{
			Rigidbody2D body = children[i].GetComponent<Rigidbody2D>();
			if (body != null)
			{
				body.angularVelocity = angularVelocities[i];
			}
		}
	}

	/// <summary>
	/// Only clients take the received frame: the bodies get its velocities at once and move from
	/// where they are to its positions over the next transmitInterval. Each array must hold at least
	/// one entry per child.
	/// </summary>
	protected virtual void SetTransforms(float[] positionsX, float[] positionsY, float[] rotations, float[] velocitiesX, float[] velocitiesY)
	{
		if (isServer)
		{
			return;
		}
		_fromTransforms = ReadTransforms();
		_toTransforms = new TransformInfo[children.Count];
		for (int i = 0; i < children.Count; i++)
		{
			_toTransforms[i].position = new Vector2(positionsX[i], positionsY[i]);
			_toTransforms[i].rotation = rotations[i];
			_toTransforms[i].velocity = new Vector2(velocitiesX[i], velocitiesY[i]);
			Rigidbody2D body = children[i].GetComponent<Rigidbody2D>();
			if (body != null)
			{
				body.velocity = _toTransforms[i].velocity;
			}
		}
		networkFrameDone = 0f;
	}

	/// <summary>
	/// Advances networkFrameDone by the share of transmitInterval this frame took and places the
	/// bodies that far between the previous and the latest received frame.
	/// </summary>
	protected virtual void LerpPosition()
	{
		networkFrameDone = Mathf.Min(1f, networkFrameDone + Time.deltaTime / transmitInterval);
		for (int i = 0; i < children.Count && i < _toTransforms.Length; i++)
		{
			Transform t = children[i].transform;
			t.position = Vector2.Lerp(_fromTransforms[i].position, _toTransforms[i].position, networkFrameDone);
			t.rotation = Quaternion.Slerp(Quaternion.Euler(0f, 0f, _fromTransforms[i].rotation), Quaternion.Euler(0f, 0f, _toTransforms[i].rotation), networkFrameDone);
		}
	}

	public float NetworkoriginalRotation
	{
		get { return originalRotation; }
		set { SetSyncVar(value, ref originalRotation, 1u); }
	}

	/// <summary>
	/// An initial sync writes the rotation and the list; a delta writes the dirty mask, then the
	/// rotation if bit 1 is set. OnDeserialize must read in the same order.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.Write(originalRotation);
			Unity.GeneratedNetworkCode._WriteStructMySyncList_SyncTransform(writer, syncedTransforms);
			return true;
		}
		bool result = false;
		if ((base.syncVarDirtyBits & 1u) != 0u)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			writer.Write(originalRotation);
		}
		if ((base.syncVarDirtyBits & 2u) != 0u)
		{
			if (!result)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				result = true;
			}
			Unity.GeneratedNetworkCode._WriteStructMySyncList_SyncTransform(writer, syncedTransforms);
		}
		if (!result)
		{
			writer.WritePackedUInt32(base.syncVarDirtyBits);
		}
		return result;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if (initialState)
		{
			originalRotation = reader.ReadSingle();
			Unity.GeneratedNetworkCode._ReadStructMySyncList_SyncTransform(reader, syncedTransforms);
			return;
		}
		int num = (int)reader.ReadPackedUInt32();
		if ((num & 1) != 0)
		{
			originalRotation = reader.ReadSingle();
		}
		if ((num & 2) != 0)
		{
			Unity.GeneratedNetworkCode._ReadStructMySyncList_SyncTransform(reader, syncedTransforms);
		}
	}
}
