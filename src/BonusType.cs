/// <summary>
/// What a daily bonus gives: anchors or a boat.
/// </summary>
public enum BonusType
{
    Anchor,
    Ship
}
