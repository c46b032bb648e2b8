using UnityEngine;

/// <summary>
/// Base of the scene's managers. Instance is the one registered by Awake, or the one found in the
/// scene while none is registered yet or the registered one was destroyed (a subclass with its own
/// private Awake, such as HUD, is found that way).
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
			}
			return _instance;
		}
	}

	public virtual void Awake() {
		_instance = this as T;
	}
}
