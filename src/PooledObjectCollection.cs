/*
 * Asset holding prefabs and counts that ObjectPool pre-creates on Awake.
 */
using UnityEngine;

public class PooledObjectCollection : ScriptableObject {
	public GameObjectAmount[] pooledPrefabs;
}
