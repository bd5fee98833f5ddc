/*
 * Plays a start banner: after a delay the text grows and fades while the line slides left by one
 * canvas reference width, and then both are hidden. SetStartText picks the localized start or
 * continue label. StartAnimationWithDelay shows both elements in their initial state and then runs
 * the animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuiStartLine : MonoBehaviour
{
    [SerializeField]
    private RectTransform lineRectTransform;
    [SerializeField]
    private Text startText;
    [SerializeField]
    private string startTextKey;
    [SerializeField]
    private string continueTextKey;

    private const float timeOfAnimation = 0.25f;
    private const float maxScaleIncrement = 7.5f;
    private float canvasXSize;

    private void Awake()
    {
        // Uses the parent CanvasScaler's reference width, so the slide distance is in reference
        // units, not screen pixels.
        canvasXSize = GetComponentInParent<CanvasScaler>().referenceResolution.x;
    }

    public void StartAnimationWithDelay(float delay)
    {
        SetActive(true);
        // State 0 means scale 1, full opacity and the line at its origin.
        SetUpAnimationState(0f);
        StartCoroutine(WaitAndStartAnimation(delay));
    }

    public void SetStartText(bool isContinue)
    {
        startText.text = LocalizationManager.GetText(isContinue ? continueTextKey : startTextKey);
    }

    private void SetActive(bool status)
    {
        lineRectTransform.gameObject.SetActive(status);
        startText.gameObject.SetActive(status);
    }

    private IEnumerator WaitAndStartAnimation(float delay)
    {
        yield return new WaitForSeconds(delay);

        float timer = 0f;

        while (timer < timeOfAnimation)
        {
            timer += Time.deltaTime;
            // The clamp makes the last step land exactly on timeOfAnimation.
            timer = Mathf.Clamp(timer, 0f, timeOfAnimation);

            yield return null;

            // Multiplying by 4 maps 0 to 0.25 seconds onto state 0 to 1. At state 1 the text is
            // 8.5 times its size and fully transparent, and the line sits one canvas width to the
            // left.
            SetUpAnimationState(timer * 4f);
        }

        SetActive(false);
    }

    private void SetUpAnimationState(float state)
    {
        startText.rectTransform.localScale =
            new Vector3(1f + state * maxScaleIncrement, 1f + state * maxScaleIncrement, 1f + state * maxScaleIncrement);
        Color color = startText.color;
        color.a = 1f - state;
        startText.color = color;
        lineRectTransform.localPosition = Vector3.left * canvasXSize * state;
    }
}
