/// <summary>
/// Eight object kinds; enemy, as value 0, is the default value.
/// </summary>
public enum ObjectType {
	enemy,
	boss,
	barrier,
	decoration,
	companion,
	gold,
	portal,
	grave
}
