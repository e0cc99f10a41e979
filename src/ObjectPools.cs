/*
 * Keeps named pools of GameObject clones for reuse. Each name maps to a PoolObject that holds the
 * prefab, the parent for its clones, and separate lists of handed-out and idle clones. InitObj
 * registers a name and can prewarm clones. GetObj hands a clone out, RecycleObj and RecycleAllObj
 * take clones back, and DeleteObj and ClearData destroy them. GetObj and RecycleObj log an error
 * for an unregistered name; the other methods ignore such a name.
 */
using System.Collections.Generic;
using UnityEngine;
using SLua;
using Utils;

public class PoolObject
{
	public GameObject prefab;

	public Transform tfRoot;

	public List<GameObject> list_active;

	public List<GameObject> list_unactive;
}

[CustomExLuaClass]
public class ObjectPools : Singleton<ObjectPools>
{
	/// <summary>
	/// Assigned only in Awake, and every method reads it.
	/// </summary>
	private Dictionary<string, PoolObject> pool;

	private void Awake()
	{
		pool = new Dictionary<string, PoolObject>();
	}

	public void InitObj(string objName, GameObject obj, Transform tfRoot, int createCount = 0)
	{
		// A name that is already registered is ignored, so the first prefab and root are kept.
		if (!pool.ContainsKey(objName))
		{
			// The prefab itself is deactivated, so its clones are instantiated inactive.
			obj.gameObject.SetActive(false);
			PoolObject poolObject = new PoolObject();
			poolObject.prefab = obj;
			poolObject.tfRoot = tfRoot;
			poolObject.list_active = new List<GameObject>();
			poolObject.list_unactive = new List<GameObject>();
			if (createCount > 0)
			{
				for (int i = 0; i < createCount; i++)
				{
					GameObject gameObject = GameObject.Instantiate(poolObject.prefab);
					// Prewarmed clones are numbered from 1: prefab_1, prefab_2 and so on.
					gameObject.transform.name = BetterString.Builder(new string[] { poolObject.prefab.name, "_", (i + 1).ToString() });
					gameObject.transform.SetParent(poolObject.tfRoot);
					gameObject.transform.localScale = Vector3.one;
					gameObject.SetActive(false);
					poolObject.list_unactive.Add(gameObject);
				}
			}
			pool.Add(objName, poolObject);
		}
	}

	public GameObject GetObj(string objName)
	{
		if (pool.ContainsKey(objName))
		{
			PoolObject poolObject = pool[objName];
			// Reuses the first idle clone when there is one. Any returned clone is still inactive,
			// so the caller must activate it.
			if (poolObject.list_unactive.Count > 0)
			{
				GameObject gameObject = poolObject.list_unactive[0];
				poolObject.list_unactive.Remove(gameObject);
				poolObject.list_active.Add(gameObject);
				return gameObject;
			}
			// Otherwise instantiates a new clone, named with the pool's total size before it is
			// added; the first clone of an empty pool is prefab_0.
			GameObject gameObject2 = GameObject.Instantiate(poolObject.prefab);
			gameObject2.transform.name = BetterString.Builder(new string[]
			{
				poolObject.prefab.name,
				"_",
				(poolObject.list_unactive.Count + poolObject.list_active.Count).ToString()
			});
			gameObject2.transform.SetParent(poolObject.tfRoot);
			gameObject2.transform.localScale = Vector3.one;
			gameObject2.SetActive(false);
			poolObject.list_active.Add(gameObject2);
			return gameObject2;
		}
		else
		{
			Debug.LogError("GetObj --- 并没有一个名为 " + objName + " 的对象池！");
		}
		return null;
	}

	public void RecycleObj(string objName, GameObject obj)
	{
		// Deactivates the object even when the name is unknown. The Contains check stops a clone
		// recycled twice from being listed as idle twice.
		obj.SetActive(false);
		if (pool.ContainsKey(objName))
		{
			PoolObject poolObject = pool[objName];
			poolObject.list_active.Remove(obj);
			if (!poolObject.list_unactive.Contains(obj))
			{
				poolObject.list_unactive.Add(obj);
			}
		}
		else
		{
			Debug.LogError("RecycleObj --- 并没有一个名为 " + objName + " 的对象池！");
		}
	}

	public void RecycleAllObj(string objName)
	{
		if (pool.ContainsKey(objName))
		{
			PoolObject poolObject = pool[objName];
			// Copies the active list first, because removing items from it while indexing through
			// it would skip entries.
			List<GameObject> list = new List<GameObject>();
			for (int i = 0; i < poolObject.list_active.Count; i++)
			{
				GameObject item = poolObject.list_active[i];
				list.Add(item);
			}
			for (int j = 0; j < list.Count; j++)
			{
				GameObject gameObject = list[j];
				gameObject.SetActive(false);
				poolObject.list_active.Remove(gameObject);
				poolObject.list_unactive.Add(gameObject);
			}
		}
	}

	public void ClearData()
	{
		// Collects the keys first, because DeleteObj removes dictionary entries and that would
		// break the live enumerator.
		List<string> list = new List<string>();
		Dictionary<string, PoolObject>.Enumerator enumerator = pool.GetEnumerator();
		for (int i = 0; i < pool.Count; i++)
		{
			if (enumerator.MoveNext())
			{
				list.Add(enumerator.Current.Key);
			}
		}
		for (int j = 0; j < list.Count; j++)
		{
			DeleteObj(list[j]);
		}
	}

	/// <summary>
	/// Destroys every clone, idle and active, and removes the entry. The prefab object is not
	/// destroyed; only the reference to it is cleared.
	/// </summary>
	public void DeleteObj(string objName)
	{
		if (pool.ContainsKey(objName))
		{
			PoolObject poolObject = pool[objName];
			for (int i = 0; i < poolObject.list_unactive.Count; i++)
			{
				GameObject.Destroy(poolObject.list_unactive[i]);
			}
			for (int j = 0; j < poolObject.list_active.Count; j++)
			{
				GameObject.Destroy(poolObject.list_active[j]);
			}
			poolObject.prefab = null;
			pool.Remove(objName);
		}
	}
}
