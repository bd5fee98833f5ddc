/// <summary>
/// Run state of GameController: the menu demo, the countdown before a run, the run itself, the
/// police chase and the time after a run ends.
/// </summary>
public enum GameStatus
{
    None,
    Demo,
    Preparation,
    Game,
    Police,
    NotInGame
}
