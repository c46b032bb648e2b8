/// <summary>
/// The kind of a GameEvent: the things that happen in a zone.
/// </summary>
public enum EventType {
	Discovery,
	EnemiesFound,
	HeroFled,
	EnemyKilled,
	HeroKilled,
	Delivery
}
