using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 2)]
public partial class SyncTransform : NetworkBehaviour
{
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

}
