/// <summary>
/// One tag per attack kind; AttackFactory reuses pooled attacks of the same tag.
/// </summary>
public enum AttackTag {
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
