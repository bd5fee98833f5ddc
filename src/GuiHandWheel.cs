/*
 * Shows a sprite on the hand wheel image, in one of two ways. It can set it instantly at full
 * opacity, or play a haptic tick and scale it in from zero to full size over 0.15 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;

public class GuiHandWheel : MonoBehaviour
{
    private Image thisImage;
    [SerializeField]
    private CanvasGroup thisCanvasGroup;
    const float time = 0.15f;

    private void Awake()
    {
        thisImage = GetComponent<Image>();
        // Replaces any serialized CanvasGroup with the one on this object.
        thisCanvasGroup = GetComponent<CanvasGroup>();
    }

    public void SetUpHandWheelSprite(Sprite sprite, float alpha = 1)
    {
        thisImage.sprite = sprite;
        thisCanvasGroup.alpha = alpha;
        // Stopping first means a quick second call restarts the scale-in from zero, instead of two
        // animations writing the scale at once.
        StopAllCoroutines();
        StartCoroutine(ScaleAnimation());
    }

    public void SetUpHandWheelSpriteAtStart(Sprite sprite)
    {
        thisCanvasGroup.alpha = 1f;
        thisImage.sprite = sprite;
    }

    IEnumerator ScaleAnimation()
    {
        MMVibrationManager.Haptic(HapticTypes.Selection);
        transform.localScale = Vector3.zero;
        float timer = 0;
        while (timer < time)
        {
            yield return null;
            timer += Time.deltaTime;
            // Clamping makes the last frame land exactly on scale 1. Halfway, at 0.075 seconds,
            // the scale is 0.5.
            timer = Mathf.Clamp(timer, 0, time);
            transform.localScale = new Vector3(timer / time, timer / time, timer / time);
        }
    }
}
