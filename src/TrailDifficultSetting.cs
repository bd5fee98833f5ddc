using System;
using System.Collections.Generic;

/// <summary>
/// From StartPoints on, new segments are picked among AvailableDifficulties.
/// </summary>
[Serializable]
public class TrailDifficultSetting
{
    public int StartPoints;
    public List<Difficulty> AvailableDifficulties = new List<Difficulty>();
}
