/// <summary>
/// Requires implementers to expose one read-only PopupElementGroup through targetElement.
/// </summary>
public interface IAY_PopupElement
{
    PopupElementGroup targetElement { get; } 
}
