/// <summary>
/// Three death causes; DieMonster, as value 0, is the default value.
/// </summary>
public enum DieReasonType {
	DieMonster,
	DieBarrier,
	DieDive
}
