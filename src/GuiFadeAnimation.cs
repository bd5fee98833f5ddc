/*
 * Fades every Image and Text under this object, inactive ones included, by setting their alpha.
 * The fade can start after a delay and runs over a given time. The child lists are gathered again
 * on each step, so children added mid-fade are also faded.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GuiFadeAnimation : MonoBehaviour
{
    private List<Image> images => GetComponentsInChildren<Image>(true).ToList();
    private List<Text> texts => GetComponentsInChildren<Text>(true).ToList();

    public void StartAnimation(bool isRevealing, float delay, float animationTime)
    {
        StopAllCoroutines();
        StartCoroutine(AnimationCoroutine(isRevealing, delay, animationTime));
    }

    public void SetUpStartAnimationPosition(bool isRevealing)
    {
        SetUpFade(isRevealing ? 0f : 1f);
        transform.localScale = Vector3.one;
    }

    private IEnumerator AnimationCoroutine(bool isRevealing, float delay, float animationTime)
    {
        // Alpha snaps to the start value before the delay, so elements do not sit at their old
        // alpha while waiting.
        SetUpFade(isRevealing ? 0f : 1f);
        
        yield return new WaitForSeconds(delay);

        var timer = 0f;
        // Frames rarely hit animationTime exactly, so the set after the loop forces the end value.
        // With a 0.5 s reveal, the last step might set 0.96, and alpha then goes to 1.
        while (timer <= animationTime)
        {
            SetUpFade(isRevealing ? timer / animationTime : 1f - timer / animationTime);
            yield return null;
            timer += Time.deltaTime;
        }

        SetUpFade(isRevealing ? 1f : 0f);
    }

    private void SetUpFade(float fade)
    {
        // The clamp keeps alpha between 0 and 1 when a step overshoots.
        fade = Mathf.Clamp(fade, 0f, 1f);
        
        foreach (var image in images)
        {
            var color = image.color;
            color.a = fade;
            image.color = color;
        }

        foreach (var text in texts)
        {
            var textColor = text.color;
            textColor.a = fade;
            text.color = textColor;
        }
    }
}
