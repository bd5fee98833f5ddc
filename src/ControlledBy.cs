/// <summary>
/// Who steers the player's boat: the player in a run or the waypoints of the menu demo.
/// </summary>
public enum ControlledBy
{
    ByPlayer,
    ByDemo
}
