/// <summary>
/// Event name strings for element drag-finish and item-selection notifications.
/// </summary>
public class MetallEvent {
    public static string Element_DragItem_Finish = "Element_DragItem_Finish";
    public static string Element_Item_Selected = "Element_Item_Selected";
}
