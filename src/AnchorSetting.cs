using System;

/// <summary>
/// Chances in percent, rolled one after another, for a segment to get one, two or three anchors.
/// </summary>
[Serializable]
public class AnchorSetting
{
    public int OneAnchorChange;
    public int TwoAnchorsChange;
    public int ThreeAnchorsChange;
}
