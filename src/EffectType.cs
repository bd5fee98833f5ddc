/// <summary>
/// The particle effects EffectsHolder pools. Each effect prefab's name starts with its value's name.
/// </summary>
public enum EffectType
{
    SawDust,
    Sparks,
    UserClickOnWater,
    UserClickOnBarrel,
    EasyBarrelDestroy,
    NormalBarrelDestroy,
    HardBarrelDestroy
}
