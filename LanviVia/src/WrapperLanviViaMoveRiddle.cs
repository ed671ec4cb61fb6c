/// <summary>
/// Empty global-namespace subclasses of the three LanviVia.MoveRiddle types, each inheriting its
/// base's behavior unchanged.
/// </summary>
public class WrapperCGuiMoveRiddleSlot : LanviVia.MoveRiddle.CGuiMoveRiddleSlot{}
public class WrapperCGuiMoveRiddleSlotElement : LanviVia.MoveRiddle.CGuiMoveRiddleSlotElement{}
public class WrapperCGuiMoveRiddleSlotHandler : LanviVia.MoveRiddle.CGuiMoveRiddleSlotHandler{}
