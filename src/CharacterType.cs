/// <summary>
/// Undecided is value 0 and so the default; the other twelve repeat AttackTag's names in order.
/// </summary>
public enum CharacterType {
	Undecided,
	Archer,
	Fighter,
	Thief,
	Mage,
	Hunter,
	Summoner,
	Princess,
	SharpShooter,
	Wizard,
	Babarian,
	DemonHunter,
	Pirate
}
