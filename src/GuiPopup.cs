/*
 * Base for popups. Showing activates the object with an opaque background and plays the scale-in.
 * Hiding plays the scale-out and waits until the scale animation sets EndCoroutine. It then fades
 * the background over 0.2 unscaled seconds and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class GuiPopup : GuiBase
{
    [SerializeField]
    protected GuiScaleAnimation guiScaleAnimation;
    [SerializeField]
    protected CanvasGroup background;
    private float fadeDuration = 0.2f;

    protected void SetPopupActive(bool status)
    {
        if (status)
        {
            gameObject.SetActive(true);
            SetBackfroundAlpha(1);
        }
        else
        {
            // Cleared before the animation starts so the wait below cannot pass on a flag left
            // true by an earlier animation.
            guiScaleAnimation.EndCoroutine = false;
            StartCoroutine(FadeOutBg());
        }
        guiScaleAnimation.StartAnimation(status);
    }

    public override void SetActive(bool status, float delay = 0)
    {
        SetPopupActive(status);
    }

    protected IEnumerator FadeOutBg()
    {
        yield return new WaitUntil(() => guiScaleAnimation.EndCoroutine);
        // With no background, the object is deactivated as soon as the scale-out ends.
        if (background != null)
        {
            background.alpha = 1;
            float timer = 0;
            while (timer < fadeDuration)
            {
                yield return null;
                // Unscaled time keeps the fade running while the game is paused. At 0.1 seconds
                // the alpha is 0.5.
                timer += Time.unscaledDeltaTime;
                timer = Mathf.Clamp(timer, 0, fadeDuration);
                background.alpha = 1 - (timer / fadeDuration);
            }
        }
        gameObject.SetActive(false);
    }

    void SetBackfroundAlpha(float alpha)
    {
        if (background == null)
            return;
        background.alpha = alpha;
    }
}
