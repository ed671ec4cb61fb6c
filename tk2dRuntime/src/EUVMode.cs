/// <summary>
/// UV growth modes: two fixed directions plus GROW_AUTODETECT (2).
/// </summary>
public enum EUVMode
{
	GROW_TOP_TO_BOTTOM = 0,
	GROW_LEFT_TO_RIGHT = 1,
	GROW_AUTODETECT = 2,
}
