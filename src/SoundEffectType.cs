/// <summary>
/// One value per EffectSoundManager slot, in slot order.
/// </summary>
public enum SoundEffectType {
	Monster,
	Barrier,
	Gold,
	Boss,
	Colleague
}
