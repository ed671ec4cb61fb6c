/// <summary>
/// Fade kinds: NONE is 0 for no fade, IN 1, OUT 2.
/// </summary>
public enum FadeType
{
    NONE = 0,
    IN,
    OUT
}
