using System;
using System.Collections.Generic;

/// <summary>
/// From StartPoints on, each segment gets MinAmount to MaxAmount barrels of AvailableDifficulties.
/// </summary>
[Serializable]
public class BarrelDifficultSetting
{
    public int StartPoints;
    public int MinAmount;
    public int MaxAmount;
    public List<Difficulty> AvailableDifficulties = new List<Difficulty>();
}
