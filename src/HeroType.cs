/// <summary>
/// The kind of a hero, picked at random when the hero is made.
/// </summary>
public enum HeroType {
	Warrior,
	Ranger,
	Rogue,
	Mage
}
