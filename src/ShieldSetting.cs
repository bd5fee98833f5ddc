using System;

/// <summary>
/// Chance in percent that a segment of TrailDifficulty gets a shield.
/// </summary>
[Serializable]
public class ShieldSetting
{
    public Difficulty TrailDifficulty;
    public int Chance;
}
