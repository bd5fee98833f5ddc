/// <summary>
/// An empty subclass that inherits everything from GuiBase and adds no behavior of its own.
/// </summary>
public class GuiFriendsPopUp : GuiBase
{
}
