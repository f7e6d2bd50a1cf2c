using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ObjPoolSystem
{
	/// <summary>
	/// Pools of pre-made copies, one pool per integer id. ObjPoolManager uses the int value of
	/// ObjectType as the id. Copies wait inactive under the parent given when the pool was made;
	/// GetInstance hands one out active, and ReturnObject switches it off and keeps it for the next
	/// call. An empty pool makes another copy of its prefab rather than returning nothing.
	/// </summary>
	public class ObjectPool
	{
		private class PoolEntry
		{
			public GameObject prefab;
			public GameObject parent;
			public List<GameObject> inactive = new List<GameObject>();
			public int created;
			public int handedOut;
		}

		private Dictionary<int, PoolEntry> entries = new Dictionary<int, PoolEntry>();

		/// <summary>
		/// Makes amount inactive copies of prefab under parent, pooled under id. A second entry for
		/// the same id adds its copies to the existing pool, whose first prefab stays the one used
		/// for later copies.
		/// </summary>
		public void CreateNewObjectPoolEntry(GameObject prefab, int id, int amount, GameObject parent)
		{
			PoolEntry entry;
			if (!entries.TryGetValue(id, out entry))
			{
				entry = new PoolEntry();
				entry.prefab = prefab;
				entry.parent = parent;
				entries.Add(id, entry);
			}
			else if (entry.prefab == null)
			{
				entry.prefab = prefab;
				entry.parent = parent;
			}

			for (int i = 0; i < amount; i++)
			{
				entry.inactive.Add(CreateCopy(entry, prefab));
			}
		}

		/// <summary>
		/// Returns an active object from the pool of id, or null when no pool was made for id.
		/// </summary>
		public GameObject GetInstance(int id)
		{
			PoolEntry entry;
			if (!entries.TryGetValue(id, out entry))
			{
				Debug.LogWarning("ObjectPool: no pool for id " + id);
				return null;
			}

			GameObject instance = null;
			// Copies destroyed while handed out (for example with their scene) leave dead
			// references behind, which are dropped here.
			while (instance == null && entry.inactive.Count > 0)
			{
				int last = entry.inactive.Count - 1;
				instance = entry.inactive[last];
				entry.inactive.RemoveAt(last);
			}

			if (instance == null)
			{
				if (entry.prefab == null)
				{
					Debug.LogWarning("ObjectPool: pool " + id + " is empty and has no prefab to copy");
					return null;
				}
				instance = CreateCopy(entry, entry.prefab);
			}

			instance.hideFlags &= ~HideFlags.HideInHierarchy;
			instance.SetActive(true);
			entry.handedOut++;
			return instance;
		}

		public GameObject GetInstance(ObjectType objectType)
		{
			return GetInstance((int)objectType);
		}

		/// <summary>
		/// Number of copies of id waiting in the pool, 0 for an id without a pool.
		/// </summary>
		public int Count(int id)
		{
			PoolEntry entry;
			if (entries.TryGetValue(id, out entry))
			{
				return entry.inactive.Count;
			}
			return 0;
		}

		/// <summary>
		/// Switches the object off and keeps it in the pool of objectType. hideInHierarchy also
		/// hides it from the editor hierarchy until it is handed out again. An object that is
		/// already waiting in the pool is not added twice. An object of a type without a pool
		/// starts that pool.
		/// </summary>
		public void ReturnObject(GameObject objectToPool, ObjectType objectType, bool hideInHierarchy)
		{
			if (objectToPool == null)
			{
				return;
			}

			int id = (int)objectType;
			PoolEntry entry;
			if (!entries.TryGetValue(id, out entry))
			{
				entry = new PoolEntry();
				entry.parent = objectToPool.transform.parent != null ? objectToPool.transform.parent.gameObject : null;
				entries.Add(id, entry);
			}

			objectToPool.SetActive(false);
			if (hideInHierarchy)
			{
				objectToPool.hideFlags |= HideFlags.HideInHierarchy;
			}
			else
			{
				objectToPool.hideFlags &= ~HideFlags.HideInHierarchy;
			}

			if (!entry.inactive.Contains(objectToPool))
			{
				entry.inactive.Add(objectToPool);
				if (entry.handedOut > 0)
				{
					entry.handedOut--;
				}
			}
		}

		/// <summary>
		/// Logs one line per pool: its id and ObjectType name, copies waiting, copies handed out
		/// and copies made in total.
		/// </summary>
		public void PrintStats()
		{
			StringBuilder stats = new StringBuilder("ObjectPool stats (" + entries.Count + " pools)");
			foreach (KeyValuePair<int, PoolEntry> pair in entries)
			{
				stats.Append("\n").Append(pair.Key).Append(" ").Append((ObjectType)pair.Key)
					.Append(": waiting ").Append(pair.Value.inactive.Count)
					.Append(", handed out ").Append(pair.Value.handedOut)
					.Append(", made ").Append(pair.Value.created);
			}
			Debug.Log(stats.ToString());
		}

		private GameObject CreateCopy(PoolEntry entry, GameObject prefab)
		{
			GameObject copy = Object.Instantiate(prefab);
			copy.name = prefab.name;
			if (entry.parent != null)
			{
				copy.transform.SetParent(entry.parent.transform, false);
			}
			copy.SetActive(false);
			entry.created++;
			return copy;
		}
	}
}
