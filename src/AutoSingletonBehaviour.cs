using UnityEngine;

/// <summary>
/// Like SingletonBehaviour, but Instance creates a GameObject holding the component when the scene
/// has none, so it works from code that runs before or outside any scene set-up.
/// </summary>
public class AutoSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
			}
			if (_instance == null) {
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				// Kept across scene loads, so what registered with it stays registered.
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
}
