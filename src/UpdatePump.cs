/*
 * Lets any parameterless method run during Unity's Update, LateUpdate or FixedUpdate by adding it
 * to one of three multicast delegates that this singleton invokes.
 */
using UnityEngine;

public class UpdatePump : AutoSingletonBehaviour<UpdatePump> {

	public delegate void UpdateMethod();

	UpdateMethod _updates;
	UpdateMethod _lateUpdates;
	UpdateMethod _fixedUpdates;

	public static void Register(UpdateMethod method, UpdateMethodType type = UpdateMethodType.Update) {
		// Outside play mode registration is silently ignored.
		if (!Application.isPlaying) { return; }
		switch (type) {
		case UpdateMethodType.Update:
			Instance._updates += method;
			break;
		case UpdateMethodType.LateUpdate:
			Instance._lateUpdates += method;
			break;
		case UpdateMethodType.FixedUpdate:
			Instance._fixedUpdates += method;
			break;
		}
	}

	/// <summary>
	/// Removes the method from all three chains, so callers need not remember which type they
	/// registered with.
	/// </summary>
	public static void Deregister(UpdateMethod method) {
		Instance._updates -= method;
		Instance._lateUpdates -= method;
		Instance._fixedUpdates -= method;
	}

	void Update() {
		if (_updates != null) { _updates (); }
	}

	void LateUpdate() {
		if (_lateUpdates != null) { _lateUpdates (); }
	}

	void FixedUpdate() {
		if (_fixedUpdates != null) { _fixedUpdates (); }
	}
}
