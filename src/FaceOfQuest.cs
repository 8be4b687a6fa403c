/// <summary>
/// The character face HUDImage shows beside a mission; one per quest picture.
/// </summary>
public enum FaceOfQuest {
	Fighter,
	Archer,
	Thief,
	Mage
}
