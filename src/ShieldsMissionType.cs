/// <summary>
/// Collecteed counts every shield picked up; CollectedWithShield counts only those picked up while
/// a shield is already on.
/// </summary>
public enum ShieldsMissionType
{
    Collecteed,
    CollectedWithShield
}
