/// <summary>
/// The effect sounds SoundController plays over the music.
/// </summary>
public enum AdditionalSoundEnum
{
    ButtonClick,
    BoatExplosion,
    AnchorPicked,
    BarrelExplosion,
    BarrelTap,
    ShieldPicked
}
