/// <summary>
/// Two empty subclasses expose the LanviVia.Puzzle types in the global namespace.
/// </summary>
public class WrapperCGuiPuzzleSlot : LanviVia.Puzzle.CGuiPuzzleSlot{}
public class WrapperCGuiPuzzleSlotElement : LanviVia.Puzzle.CGuiPuzzleSlotElement{}
