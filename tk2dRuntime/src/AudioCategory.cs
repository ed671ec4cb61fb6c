/// <summary>
/// Audio categories, numbered implicitly: Music 0, SoundEffects 1, Speech 2.
/// </summary>
public enum AudioCategory
{
	Music,
	SoundEffects,
	Speech
}
