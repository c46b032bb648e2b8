using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so arrays of these appear in the inspector and in PooledObjectCollection assets.
/// </summary>
[System.Serializable]
public struct GameObjectAmount {
	[SerializeField] GameObject _gameObject; 
	[SerializeField] int _amount;
	public GameObjectAmount(GameObject gameObject, int amount) {
		_gameObject = gameObject;
		_amount = amount;
	}

	public GameObject GameObject {
		get { return _gameObject; }
		set { _gameObject = value; }
	}
	public int Amount {
		get { return _amount; }
		set { _amount = value; }
	}
}

/// <summary>
/// Reuses inactive instances per prefab instead of creating and destroying them. Use its static
/// Instantiate and Destroy in place of Object's.
/// </summary>
public class ObjectPool : SingletonBehaviour<ObjectPool> {
	[SerializeField] 
	[Tooltip ("Enables logging of information pertaining to the efficient usage of the pools.")]
	bool _enableLogging;
	[Tooltip ("Pools of these prefabs and sizes are created on Awake")]
	[SerializeField] GameObjectAmount[] _pooledPrefabs;
	[Tooltip ("Lists of prefab pools to create on Awake")]
	[SerializeField] PooledObjectCollection[] _pooledPrefabCollections;

	/// <summary>
	/// All pools are stored in this dictionary to enable an object to be added to an existing pool via Instantiate().
	/// </summary>
	Dictionary<GameObject, Pool> _pools = new Dictionary<GameObject, Pool>();

	/// <summary>
	/// The active pooled objects are stored in this dictionary so that Destroy can return
	/// them efficiently to the pool they came from.
	/// </summary>
	Dictionary<GameObject, Pool> _activePooledObjects = new Dictionary<GameObject, Pool>();

	/// <summary>
	/// Resets the pool to its default size, destroying extraneous members or creating new
	/// ones as needed to adjust the pool to the new size.
	/// </summary>
	public static void SetPoolSize(GameObject prefab, int newSize) {
		Pool pool;
		// Logs rather than throws when the pool is missing, unlike GetPoolSize.
		if (Instance._pools.TryGetValue(prefab, out pool)) {
			pool.SetSize(newSize);
		} else {
			Debug.LogError("Pool does not exist: " + prefab.name);
		}
	}

	/// <summary>
	/// Gets the total pool size (not just the number of unused game objects)
	/// </summary>
	public static int GetPoolSize(GameObject prefab) {
		Pool pool;
		if (Instance._pools.TryGetValue(prefab, out pool)) {
			return pool.PoolSize;
		} else {
			throw new UnityException("Pool does not exist: " + prefab.name);
		}
	}

	/// <summary>
	/// Creates a new pool, or does nothing if the pool already exists.
	/// You don't strictly need to explicitly call this; the default Instantiate
	/// functions can create pools as needed. To initialize some number of objects 
	/// up-front, however, call this.
	/// </summary>
	public static void CreateNewPool(GameObject prefab, int poolSize) {
		Instance.AddPool(prefab, poolSize, true);
	}

	public static void DestroyPool(GameObject prefab) {
		Instance.RemovePool(prefab);
	}

	public static void Destroy(GameObject pooledGameObject) {
		Instance.ReturnToPool(pooledGameObject);
	}

	public static GameObject Instantiate(GameObject prefab) {
		return Instance.GetFromPool(prefab, null, Vector3.zero, Quaternion.identity);
	}

	public static GameObject Instantiate(GameObject prefab, Transform parent) {
		return Instance.GetFromPool(prefab, parent, Vector3.zero, Quaternion.identity);
	}

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
		return Instance.GetFromPool(prefab, null, position, rotation);
	}
	
	public static GameObject Instantiate(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation) {
		return Instance.GetFromPool(prefab, parent, position, rotation);
	}

	public override void Awake () {
		base.Awake ();
		// Create the default pools.
		for (int i = 0; i < _pooledPrefabs.Length; i++) {
			// If a prefab appears twice, here or in a collection, AddPool ignores the later entry,
			// so the first size wins.
			AddPool(_pooledPrefabs[i].GameObject, _pooledPrefabs[i].Amount, false);
		}

		// Create the default pools from collections.
		for (int i = 0; i < _pooledPrefabCollections.Length; i++) {
			GameObjectAmount[] prefabs = _pooledPrefabCollections[i].pooledPrefabs;
			for (int j = 0; j < prefabs.Length; j++) {
				AddPool(prefabs[j].GameObject, prefabs[j].Amount, false);
			}
		}
	}

	public void AddPool(GameObject prefab, int poolSize, bool atRuntime) {
		// An existing pool keeps its size; the poolSize argument is then ignored.
		if (!_pools.ContainsKey(prefab)) {
			GameObject go = new GameObject("Pool: " + prefab.name);
			// Parented under this object so the pool's container, and everything still under it,
			// goes away with RemovePool.
			go.transform.parent = transform;
			_pools.Add(prefab, new Pool(prefab, go.transform, poolSize, atRuntime));
		}
	}

	public void RemovePool(GameObject prefab) {
		Pool pool;
		if (_pools.TryGetValue(prefab, out pool)) {
			// Remove pooled objects from _activePooledObjects. Generally this should not be the case.
			List<GameObject> activeInPool = new List<GameObject>();
			// Keys are gathered first because removing from a dictionary while enumerating it
			// throws.
			foreach (KeyValuePair<GameObject, Pool> kv in _activePooledObjects) {
				if (kv.Value == pool) {
					activeInPool.Add(kv.Key);
				}
			}
			foreach (GameObject activeGameObject in activeInPool) {
				_activePooledObjects.Remove(activeGameObject);
			}

			// Clean up.
			Object.Destroy(pool.ParentTransform.gameObject);
			_pools.Remove(prefab);
		} else {
			Debug.LogError("Pool does not exist: " + prefab.name);
		}
	}

	GameObject GetFromPool(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation) {
		Pool pool;
		if (!_pools.TryGetValue(prefab, out pool)) {
			// A pool created on demand starts with one object and is flagged as created at
			// runtime.
			AddPool(prefab, 1, true);
			pool = _pools[prefab];
		}

		GameObject go = pool.GetNext(parent, position, rotation);
		// This entry is how Destroy later finds the object's pool.
		_activePooledObjects.Add(go, pool);
		return go;
	}

	void ReturnToPool(GameObject pooledGameObject) {
		Pool pool;
		if (_activePooledObjects.TryGetValue(pooledGameObject, out pool)) {
			_activePooledObjects.Remove(pooledGameObject);
			pool.Return(pooledGameObject);
		} else {
			// Anything not currently handed out by a pool is destroyed outright.
			Object.Destroy(pooledGameObject);
			Debug.LogError(pooledGameObject.name + " is not a pooled GameObject.");
		}
	}

	/// <summary>
	/// Manages a pool of GameObjects. Each prefab being instantiated has its own pool.
	/// </summary>
	protected class Pool {
		/// <summary>
		/// The total number of instantiated game objects and unused game objects in a pool.
		/// </summary>
		int _poolSize = 0;

		GameObject _prefab;
		/// <summary>
		/// Pooled objects are stored in the local coordinate space of their pool.
		/// </summary>
		Transform _parentTransform;
		bool _hadToGrow = false;
		bool _wasUsed = false;
		bool _instantiatedAtRuntime = false;

		List<GameObject> _allGameObjects = new List<GameObject>();
		List<GameObject> _unusedGameObjects = new List<GameObject>();
		/// <summary>
		/// Objects that Shrink took out of the pool while they were handed out.
		/// </summary>
		List<GameObject> _releasedGameObjects = new List<GameObject>();
		
		/// <summary>
		/// SetSize fills the pool right away with inactive instances.
		/// </summary>
		public Pool(GameObject prefab, Transform parentTransform, int poolSize, bool instantiatedAtRuntime) {
			_prefab = prefab;
			_parentTransform = parentTransform;
			_instantiatedAtRuntime = instantiatedAtRuntime;
			SetSize(poolSize);
		}

		public int PoolSize { get { return _poolSize; } }
		public GameObject Prefab { get { return _prefab; } }
		public int NumUnused { get { return _unusedGameObjects.Count; } }
		public Transform ParentTransform { get { return _parentTransform; } }
		public bool HadToGrow { get { return _hadToGrow; } }
		public bool WasUsed { get { return _wasUsed; } }
		public bool InstantiatedAtRuntime { get { return _instantiatedAtRuntime; } }

		/// <summary>
		/// Gets the next free game object.
		/// If all game objects are in use, the pool grows.
		/// </summary>
		public GameObject GetNext(Transform parent, Vector3 position, Quaternion rotation) {
			// Both flags are never reset once set.
			_wasUsed = true;
			// Grows by one object per request. For example, with 3 of 3 in use, a fourth request
			// makes the size 4.
			if (NumUnused == 0) {
				_hadToGrow = true;
				Grow();
			}

			GameObject nextGameObject = _unusedGameObjects.Pop();
			// Reparenting keeps the world transform, so position and rotation are set afterward
			// and are always in world space.
			nextGameObject.transform.parent = parent;
			nextGameObject.transform.position = position;
			nextGameObject.transform.rotation = rotation;
			// Activated last, so OnEnable sees the final parent and transform.
			nextGameObject.SetActive(true);
			
			return nextGameObject;
		}
		
		/// <summary>
		/// Returns a game object to the pool.
		/// </summary>
		public void Return(GameObject gameObject) {
			// An object that Shrink took out of the pool while it was handed out is destroyed.
			if (_releasedGameObjects.Remove(gameObject)) { Object.Destroy(gameObject); return; }
			// Moved back under the pool container before deactivating, so it is stored in the
			// pool's local space again.
			gameObject.transform.parent = _parentTransform;
			gameObject.SetActive(false);
			_unusedGameObjects.Add(gameObject);
		}
		
		/// <summary>
		/// Resets the pool to its default size, destroying extraneous members or creating new
		/// ones as needed to adjust the pool to the new size.
		/// </summary>
		public void SetSize(int newSize) {
			// Zero is allowed and empties the pool; GetNext then grows it on demand.
			if (newSize < 0) { throw new System.ArgumentOutOfRangeException("Cannot create a pool with a negative size."); }
			
			// Changes the size one object at a time, e.g. going from 5 to 2 calls Shrink three
			// times.
			while (_poolSize != newSize) {
				if (_poolSize < newSize) {
					Grow();
				} else {
					Shrink();
				}
			}
		}

		/// <summary>
		/// Adds an inactive instance of the prefab to the pool.
		/// </summary>
		public void Grow() {
			// Object.Instantiate is named explicitly because the unqualified name binds to
			// ObjectPool.Instantiate.
			var go = Object.Instantiate(_prefab) as GameObject; 
			go.transform.parent = _parentTransform;
			go.SetActive(false);
			_unusedGameObjects.Add(go);
			_allGameObjects.Add(go);
			_poolSize++;
		}

		/// <summary>
		/// Removes the most recently added unused instance of the game object from the pool, so
		/// an object still handed out is not destroyed under its caller. With every instance in
		/// use, the most recent one leaves the pool and is destroyed when it is returned.
		/// </summary>
		public void Shrink() {
			// Does nothing on an empty pool.
			if (_poolSize > 0) {
				GameObject go = _allGameObjects.FindLast(_unusedGameObjects.Contains) ?? _allGameObjects[_allGameObjects.Count - 1];
				_allGameObjects.Remove(go);
				// Also dropped from the unused list, so the destroyed object is never handed out
				// again.
				if (_unusedGameObjects.Remove(go)) Object.Destroy(go); else _releasedGameObjects.Add(go);
				_poolSize--;
			}
		}
	}
}
