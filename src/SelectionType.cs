/// <summary>
/// Values of UIActionManager.selectionType: the kind of store item that a gift or a purchase is for.
/// </summary>
public static class SelectionType
{
    public const int SWORD = 0;

    public const int BACKGROUND = 1;
}
