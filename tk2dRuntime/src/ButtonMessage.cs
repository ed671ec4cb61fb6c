/// <summary>
/// Integer-backed button message codes, running from None (0) to SelectWeapon (10).
/// </summary>
public enum ButtonMessage : int
{
	None,
	BackToMenu,
    MenuStartGame,
	LoginPlayer,
	ReadProfil,
	ReadComponents,
	WriteAnchorPoints,
	ReadAnchorPointConnections,
	MenuStartEditor,
	MenuStartPrototype,
	SelectWeapon,
}
