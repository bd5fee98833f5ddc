/// <summary>
/// Difficulty of a river segment or a barrel.
/// </summary>
public enum Difficulty
{
    Easy,
    Normal,
    Hard
}
