/*
 * Scales a target uniformly from 0 to 1 to reveal it, or from 1 to 0 to hide it, after an optional
 * delay. At the end of a hide it deactivates the object. EndCoroutine turns true when the last
 * started animation finishes.
 */
using System.Collections;
using UnityEngine;

public class GuiScaleAnimation : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    private float animationTime = 0.2f;
    public bool EndCoroutine;

    public void StartAnimation(bool isRevealing, float delay = 0)
    {
        // Cancels any running animation so that two animations never fight over the scale.
        StopAllCoroutines();
        EndCoroutine = false;

        // The object is activated first because a coroutine cannot start on an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(AnimationCoroutine(isRevealing, delay));
    }

    private IEnumerator AnimationCoroutine(bool isRevealing, float delay)
    {
        SetUpScale(isRevealing ? 0f : 1f);

        yield return new WaitForSeconds(delay);

        float timer = 0f;

        while (timer < animationTime)
        {
            // The scale changes linearly: with animationTime 0.2 and timer 0.1, a reveal sets
            // scale 0.5.
            SetUpScale(isRevealing ? timer / animationTime : 1f - timer / animationTime);
            yield return null;
            timer += Time.unscaledDeltaTime;
        }

        // The loop exits before reaching the end value, so the exact final scale is set here.
        SetUpScale(isRevealing ? 1f : 0f);

        if (!isRevealing)
        {
            gameObject.SetActive(false);
        }

        EndCoroutine = true;
    }

    private void SetUpScale(float scale)
    {
        target.localScale = new Vector3(scale, scale, scale);
    }
}
