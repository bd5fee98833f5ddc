/// <summary>
/// Why a run ended, as reported to analytics.
/// </summary>
public enum GameOverReason
{
    CrashedOnCoast,
    CrashedOnBarrel,
    CatchedByPoliceman
}
