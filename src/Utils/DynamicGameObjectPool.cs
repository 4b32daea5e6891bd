using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
	/// <summary>
	/// A pool of copies of one prefab under a parent. Copies start inactive; an object counts as
	/// free again as soon as its user deactivates it.
	/// </summary>
	public class DynamicGameObjectPool
	{
		private readonly GameObject _prefab;
		private readonly int _growBy;
		private readonly Transform _parent;
		private readonly List<GameObject> _pool = new List<GameObject>();

		public DynamicGameObjectPool(GameObject prefab, int initialSize, int growBy, Transform parent)
		{
			_prefab = prefab;
			_growBy = growBy;
			_parent = parent;
			Grow(initialSize);
		}

		/// <summary>
		/// Returns an inactive pooled object, activated. When every object is in use, the pool grows
		/// by growBy (at least one) and the first new object is returned.
		/// </summary>
		public GameObject AcquireObject()
		{
			for (int i = 0; i < _pool.Count; i++)
			{
				GameObject go = _pool[i];
				if (go != null && !go.activeSelf)
				{
					go.SetActive(true);
					return go;
				}
			}

			int first = _pool.Count;
			Grow(Mathf.Max(1, _growBy));
			GameObject created = _pool[first];
			created.SetActive(true);
			return created;
		}

		/// <summary>
		/// Every object the pool has made so far, in use or not.
		/// </summary>
		public IEnumerable<GameObject> GetPool()
		{
			return _pool;
		}

		private void Grow(int count)
		{
			for (int i = 0; i < count; i++)
			{
				GameObject go = (GameObject)Object.Instantiate(_prefab, _parent);
				go.SetActive(false);
				_pool.Add(go);
			}
		}
	}
}
