/// <summary>
/// A shield pickup that adds nothing to the inherited BonusBase behaviour.
/// </summary>
public class ShieldBonus : BonusBase
{

}
