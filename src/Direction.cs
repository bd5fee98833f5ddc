/// <summary>
/// A side of a track tile, or the way its in and out connections point. Diagonals name the top or
/// bottom edge halfway to a corner.
/// </summary>
public enum Direction
{
    Right,
    Left,
    Up,
    UpRight,
    UpLeft,
    Down,
    DownRight,
    DownLeft
}
