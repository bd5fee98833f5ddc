/*
 * Plays music, effects and a siren through four AudioSource components on this object. Start takes
 * them in component order as music, most effects, barrel explosion and siren. Each effect lowers
 * the music for the clip's length. The siren fades the music out and holds it down until
 * StopPoliceSound sets stopPolice. A change to the sound setting cancels all of this lowering and
 * resets the volumes. Every play call reads the setting from SettingsController, so while sound is
 * off no effect or siren starts.
 */
using System;
using System.Collections;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController Instance;

    private AudioSource audioSourceMain;
    private AudioSource audioSourceSecond;
    private AudioSource audioSourceThird;
    private AudioSource audioSourcePolice;

    [SerializeField] private AudioClip gameMusic;
    [SerializeField] private AudioClip buttonClick;
    [SerializeField] private AudioClip boatExplosion;
    [SerializeField] private AudioClip anchorPicked;
    [SerializeField] private AudioClip shieldPicked;

    [SerializeField] private AudioClip barrelExplosion;
    [SerializeField] private AudioClip barrelTap;

    [SerializeField] private float maxMainVolume = 1;

    private bool stopPolice;

    private void Awake()
    {
        Instance = this;
        SettingsController.OnSoundChanged += SoundTurn;
    }

    private void OnDestroy()
    {
        SettingsController.OnSoundChanged -= SoundTurn;
        GuiPoliceDialog.OnClose -= StopPoliceSound;
    }

    /// <summary>
    /// Stops any ducking in progress and restores full volume. Turning sound off also stops the
    /// siren, which PlayPoliceSound starts again once sound is on.
    /// </summary>
    private void SoundTurn(bool turn)
    {
        // Runs for both values, so the music keeps playing at zero volume while sound is off.
        audioSourceSecond.volume = turn ? 1 : 0;
        audioSourceMain.volume = turn ? maxMainVolume : 0;
        audioSourceThird.volume = turn ? 1 : 0;
        StopAllCoroutines();

        if (!turn)
        {
            StopPoliceSound();
        }

        if (!audioSourceMain.isPlaying)
        {
            audioSourceMain.Play();
        }
    }

    private void Start()
    {
        AudioSource[] audioSources = GetComponents<AudioSource>();
        // The object needs at least four AudioSource components, and their order decides their
        // roles.
        audioSourceMain = audioSources[0];
        audioSourceSecond = audioSources[1];
        audioSourceThird = audioSources[2];
        audioSourcePolice = audioSources[3];


        audioSourceMain.clip = gameMusic;
        audioSourceMain.loop = true;

        // When sound starts off, SoundTurn starts the music later.
        if (SettingsController.TurnSound)
        {
            audioSourceMain.Play();
        }
    }

    public void PlayAdditionalSound(AdditionalSoundEnum additionalSound, float attenuationRate = 0)
    {
        AudioClip clip;

        // The clip is picked before the sound check, so an unknown value throws even when sound is
        // off.
        switch (additionalSound)
        {
            case AdditionalSoundEnum.ButtonClick:
                clip = buttonClick;
                break;
            case AdditionalSoundEnum.BoatExplosion:
                clip = boatExplosion;
                break;
            case AdditionalSoundEnum.AnchorPicked:
                clip = anchorPicked;
                break;
            case AdditionalSoundEnum.BarrelExplosion:
                clip = barrelExplosion;
                break;
            case AdditionalSoundEnum.BarrelTap:
                clip = barrelTap;
                break;
            case AdditionalSoundEnum.ShieldPicked:
                clip = shieldPicked;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(additionalSound), additionalSound, null);
        }

        if (!SettingsController.TurnSound)
        {
            return;
        }

        if (clip != null)
        {
            // The barrel explosion has its own source, so it does not cut off other effects. All
            // other effects replace one another on the second source.
            if (additionalSound.Equals(AdditionalSoundEnum.BarrelExplosion))
            {
                audioSourceThird.clip = clip;
                audioSourceThird.Play();
            }
            else
            {
                audioSourceSecond.clip = clip;
                audioSourceSecond.Play();
            }

            // attenuationRate is the share of music volume removed. The default of 0 leaves the
            // volume unchanged.
            StartCoroutine(MuffleMainSoundCoroutine(clip.length, attenuationRate));
        }
    }

    public void PlayPoliceSound(float volume)
    {
        if (!SettingsController.TurnSound)
        {
            return;
        }
        
        // Update calls this every frame, so the siren and the fade start only once; later calls
        // just change the volume.
        if (!audioSourcePolice.isPlaying)
        {
            stopPolice = false;
            audioSourcePolice.Play();
            // A percentage of 1 fades the music all the way to zero.
            StartCoroutine(MuffleMainSound(1));

            // Removing before adding keeps a single subscription across repeated starts.
            GuiPoliceDialog.OnClose -= StopPoliceSound;
            GuiPoliceDialog.OnClose += StopPoliceSound;
        }

        audioSourcePolice.volume = volume;
    }

    public void StopPoliceSound()
    {
        audioSourcePolice.Stop();
        stopPolice = true;
    }

    IEnumerator MuffleMainSound(float percentage)
    {
        if (!SettingsController.TurnSound)
        {
            yield break;
        }

        float maxSoundVolume = maxMainVolume;

        float timer = 0;
        // The timer counts seconds, so the fade lasts about one second. At a timer of 0.5, with
        // percentage 1 and a maximum of 1, the volume is 0.5.
        while (timer <= 1)
        {
            yield return null;
            timer += Time.deltaTime;

            float volume = maxSoundVolume - ((percentage * maxSoundVolume) * timer);
            volume = Mathf.Clamp(volume, 0, maxSoundVolume);
            audioSourceMain.volume = volume;
        }

        // Holds the lowered volume until StopPoliceSound runs, then jumps back to full volume at
        // once.
        yield return new WaitUntil(() => stopPolice);
        audioSourceMain.volume = maxSoundVolume;
    }

    IEnumerator MuffleMainSoundCoroutine(float duration, float percentage)
    {
        // While the siren plays, its own ducking keeps the music volume.
        if (!SettingsController.TurnSound || audioSourcePolice.isPlaying)
        {
            yield break;
        }

        // Duration is at least 2 s: 1 s of fade-out, duration - 2 s held, then 1 s of fade-in. A
        // 3.5 s clip holds for 1.5 s.
        duration = Mathf.Clamp(duration, 2, float.MaxValue);

        float maxSoundVolume = maxMainVolume;

        float timer = 0;
        while (timer <= 1)
        {
            yield return null;
            timer += Time.deltaTime;

            float volume = maxSoundVolume - ((percentage * maxSoundVolume) * timer);
            volume = Mathf.Clamp(volume, 0, maxSoundVolume);
            audioSourceMain.volume = volume;
        }

        yield return new WaitForSeconds(duration - 2);

        timer = 0;

        while (timer <= 1)
        {
            yield return null;
            timer += Time.deltaTime;

            // Rises from the lowered level, maximum * (1 - percentage), back to the maximum. With
            // percentage 0.4 and a maximum of 1 it climbs from 0.6 to 1.
            float volume = (maxSoundVolume - (maxSoundVolume * percentage)) + (((percentage * maxSoundVolume)) * timer);
            volume = Mathf.Clamp(volume, 0, maxSoundVolume);
            audioSourceMain.volume = volume;
        }
    }
}
