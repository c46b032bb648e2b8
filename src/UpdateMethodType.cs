/// <summary>
/// Which of UpdatePump's frame calls a registered method runs in.
/// </summary>
public enum UpdateMethodType {
	Update,
	LateUpdate,
	FixedUpdate
}
