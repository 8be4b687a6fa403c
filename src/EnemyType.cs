/// <summary>
/// Six enemy kinds; QuestType repeats each name in lower case.
/// </summary>
public enum EnemyType {
	Goblin,
	Skeleton,
	Slime,
	Spider,
	Flame,
	Ice
}
