using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Utils
{
	/// <summary>
	/// Dictionary that is stored as two parallel lists, "keys" and "values", so that it can be
	/// serialized.
	/// </summary>
	[System.Serializable]
	public class SerializableDictionary<TKey,TValue> : Dictionary<TKey,TValue>, ISerializable {
		public SerializableDictionary() : base() {}
		
		//Constructor: needed for desirialization
		public SerializableDictionary(SerializationInfo info, StreamingContext context) : base()
		{
			//Handle keys and values as a list
			List<TKey> keys = (List<TKey>)info.GetValue("keys", typeof(List<TKey>));
			List<TValue> values = (List<TValue>)info.GetValue("values", typeof(List<TValue>));

			// The lists must match in length. A duplicate key makes base.Add throw.
			if (keys.Count != values.Count)
			{
				throw new System.Exception(string.Format("Found {0} keys and {1} values in deserialized dictinoary", keys.Count, values.Count));
			}
			
			for(int i = 0; i < keys.Count; i++)
			{
				base.Add (keys[i], values[i]);
			}
		}
		
		//Called automaticaly when this instance should be serialized. 
		//SecurityPermissionAttribute needed for assuring security when serializing
		[SecurityPermissionAttribute(SecurityAction.Demand,SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			//Handle keys and values separately
			List<TKey> keys = new List<TKey>();
			List<TValue> values = new List<TValue>();

			// Both lists are filled in one pass, so index i of keys matches index i of values.
			foreach(KeyValuePair<TKey,TValue> data in this)
			{
				keys.Add(data.Key);
				values.Add(data.Value);
			}
			
			info.AddValue("keys", keys, typeof(List<TKey>));
			info.AddValue("values", values, typeof(List<TValue>));
		}
	}

	/// <summary>
	/// HashSet stored as a single list under "setaslist". Duplicates in that list collapse when it
	/// is read back.
	/// </summary>
	[System.Serializable]
	public class SerializableSet<T> : HashSet<T>, ISerializable
	{
		public SerializableSet() : base() {}

		//Constructor: needed for desirialization
		public SerializableSet(SerializationInfo info, StreamingContext context) : base()
		{
			List<T> setAsList = (List<T>)info.GetValue("setaslist", typeof(List<T>));
			UnionWith(setAsList);
		}

		//Called automaticaly when this instance should be serialized. 
		//SecurityPermissionAttribute needed for assuring security when serializing
		[SecurityPermissionAttribute(SecurityAction.Demand,SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue("setaslist", new List<T>(this), typeof(List<T>));			
		}
	}
}
