// Stand-in for the Unity engine: SyncList<T> and SyncListStruct<T>, lists whose items a script serializes itself.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public abstract class SyncList<T> : IList<T>
	{
		/// <summary>
		/// Every mutator here only edits this list; Unity's SyncList also sends each change as a
		/// message and invokes its Callback.
		/// </summary>
		readonly List<T> m_Objects = new List<T>();

		public abstract void SerializeItem(NetworkWriter writer, T item);
		public abstract T DeserializeItem(NetworkReader reader);

		public int Count { get { return m_Objects.Count; } }
		public bool IsReadOnly { get { return false; } }
		public T this[int i] { get { return m_Objects[i]; } set { m_Objects[i] = value; } }
		public void Add(T item) { m_Objects.Add(item); }
		public void Clear() { m_Objects.Clear(); }
		public bool Contains(T item) { return m_Objects.Contains(item); }
		public void CopyTo(T[] array, int index) { m_Objects.CopyTo(array, index); }
		public int IndexOf(T item) { return m_Objects.IndexOf(item); }
		public void Insert(int index, T item) { m_Objects.Insert(index, item); }
		public bool Remove(T item) { return m_Objects.Remove(item); }
		public void RemoveAt(int index) { m_Objects.RemoveAt(index); }
		public IEnumerator<T> GetEnumerator() { return m_Objects.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>A SyncList of structs; the generated readers and writers use AddInternal and GetItem.</summary>
	public class SyncListStruct<T> : SyncList<T> where T : struct
	{
		public void AddInternal(T item) { Add(item); }
		public T GetItem(int i) { return this[i]; }
		public override void SerializeItem(NetworkWriter writer, T item) { }
		public override T DeserializeItem(NetworkReader reader) { return new T(); }
	}
}
