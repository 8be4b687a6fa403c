/// <summary>
/// Fourteen quest kinds; six of them are EnemyType's names in lower case.
/// </summary>
public enum QuestType {
	jump,
	doubleJump,
	combo,
	totalKills,
	boss,
	ruby,
	goblin,
	skeleton,
	slime,
	spider,
	flame,
	ice,
	berserker,
	portal
}
