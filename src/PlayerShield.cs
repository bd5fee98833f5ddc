/*
 * Shows and hides a shield around the player. Awake stores the authored x scale as the full size
 * and shrinks the object to zero. SetShieldStatus(true) grows the shield over 0.15 s and then
 * turns on the idle particles. SetShieldStatus(false) shows a red outline for one second and then
 * shrinks the shield. IsCoveredByShield and isShieldSubsides are shared by the setter and the
 * coroutines: IsCoveredByShield stays true for the whole one-second fade and turns false only when
 * the shrink starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerShield : MonoBehaviour
{
    [SerializeField] private ParticleSystem shieldIdleAnimation;
    [SerializeField] private ParticleSystem shieldRedOutlineAnimation;

    private const float subsidesTime = 1f;
    private const float scaleAnimationTime = 0.15f;

    private float scaleFactor;
    public bool IsCoveredByShield { get; private set; }
    private bool isShieldSubsides;

    private void Awake()
    {
        // Only the x component is read, so this one value becomes the full size on all three axes.
        scaleFactor = transform.localScale.x;
        transform.localScale = Vector3.zero;

        IsCoveredByShield = false;
        isShieldSubsides = false;
        shieldIdleAnimation.gameObject.SetActive(false);
        shieldRedOutlineAnimation.gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            SetShieldStatus(true);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            SetShieldStatus(false);
        }
    }

    /// <summary>
    /// Repeated calls with the current state do nothing; a drop already fading is not restarted,
    /// but a new shield cancels it.
    /// </summary>
    public void SetShieldStatus(bool status)
    {
        // During a fade IsCoveredByShield is still true, so without the second test a call that
        // turns the shield on would be ignored.
        if (IsCoveredByShield != status || status && isShieldSubsides)
        {
            if (status)
            {
                // Ends a pending fade and any running shrink, so neither can hide the shield that
                // is about to grow.
                StopAllCoroutines();
                isShieldSubsides = false;
                shieldRedOutlineAnimation.gameObject.SetActive(false);
                StartCoroutine(ScaleAnimation(true));
                IsCoveredByShield = true;
            }
            else
            {
                if (!isShieldSubsides)
                {
                    StartCoroutine(SubsidesCoroutine());
                }
            }
        }
    }

    IEnumerator SubsidesCoroutine()
    {
        isShieldSubsides = true;
        shieldIdleAnimation.gameObject.SetActive(false);
        shieldRedOutlineAnimation.gameObject.SetActive(true);
        yield return new WaitForSeconds(subsidesTime);
        shieldRedOutlineAnimation.gameObject.SetActive(false);
        // The shrink runs as its own coroutine, so both flags are cleared right away, before the
        // shield has finished shrinking.
        StartCoroutine(ScaleAnimation(false));
        isShieldSubsides = false;
        IsCoveredByShield = false;
    }

    IEnumerator ScaleAnimation(bool isIncreasing)
    {
        float timer = 0;

        while (timer < scaleAnimationTime)
        {
            timer += Time.deltaTime;

            // Clamping makes the last step land exactly on scaleFactor, or on zero when shrinking.
            timer = Mathf.Clamp(timer, 0, scaleAnimationTime);

            yield return null;

            // The scale comes from the clamped timer. With a timer of 0.075 it is half of
            // scaleFactor; when shrinking it is scaleFactor minus that, which also gives half.
            float scale = (timer / scaleAnimationTime) * scaleFactor;

            if (!isIncreasing)
            {
                scale = scaleFactor - scale;
            }

            transform.localScale = new Vector3(scale, scale, scale);
        }

        // The idle particles come back only once the grow has finished.
        if (isIncreasing)
        {
            shieldIdleAnimation.gameObject.SetActive(true);
        }
    }
}
