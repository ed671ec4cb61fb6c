/// <summary>
/// Exposes the three LanviVia.DragAndDrop types under global-namespace names through empty
/// subclasses, each inheriting its base unchanged.
/// </summary>
public class WrapperCGuiDragAndDropRootSlot : LanviVia.DragAndDrop.CGuiDragAndDropRootSlot{}
public class WrapperCGuiDragAndDropSlot : LanviVia.DragAndDrop.CGuiDragAndDropSlot{}
public class WrapperCGuiDragAndDropSlotElement : LanviVia.DragAndDrop.CGuiDragAndDropSlotElement{}
