/// <summary>
/// Four vertex growth directions with explicit values 0 to 3.
/// </summary>
public enum EVertMode
{
	GROW_TOP_TO_BOTTOM = 0,
	GROW_BOTTOM_TO_TOP = 1,
	GROW_LEFT_TO_RIGHT = 2,
	GROW_RIGHT_TO_LEFT = 3
}
