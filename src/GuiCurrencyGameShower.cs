/*
 * Shows the currency balance during play and pulses it on request. StartAnimation fades the panel
 * in while enlarging the text, then swaps in the fresh balance at the peak. It then shrinks the
 * text back and fades the panel out, with each of the three phases lasting 0.3 seconds.
 * StopAnimation cuts this short and leaves the current balance fully visible at normal size.
 * AnchorPosition gives the world position of the icon.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuiCurrencyGameShower : GuiBase
{
    [SerializeField] private Text balanceText;
    public CanvasGroup Canvas
    {
        // Falls back to a GetComponent lookup when called before Awake has cached the group.
        get { return canvasGroup ?? GetComponent<CanvasGroup>(); }
    }
    [SerializeField] private RectTransform anchorIconTransform;

    private CanvasGroup canvasGroup;

    private Vector3 anchorPos;

    private const float timeOfAnimation = 0.3f;
    
    private const float maxScaleIncrement = 1.2f;

    private const float minScaleIncrement = 1f;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    protected override void Start()
    {
        base.Start();
        UpdateBalance();
    }

    public void UpdateBalance()
    {
        balanceText.text = GameController.Instance.CurrentAmountOfCurrency.ToString();
    }
    
    public void SetAlpha(float alpha)
    {
        Canvas.alpha = alpha;
    }

    public Vector3 AnchorPosition
    {
        get
        {
            return anchorIconTransform.position;
        }
    }

    public void StartAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(SetUpAnimation());
    }

    public void StopAnimation()
    {
        UpdateBalance();
        StopAllCoroutines();
        // Restores the size the shrink phase would have ended on.
        balanceText.transform.localScale = new Vector3(minScaleIncrement, minScaleIncrement, minScaleIncrement);
        SetAlpha(1f);
    }
    
    private IEnumerator SetUpAnimation()
    {
        var timer = 0f;
        while (timer < timeOfAnimation)
        {
            // Yielding first means the first visible change happens on the next frame.
            yield return null;
            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0f, timeOfAnimation);
            // Lerping from the current scale with a rising fraction eases the motion and still
            // lands on the target at fraction 1. For example, at fraction 0.5 a scale of 1 moves
            // to 1.1.
            balanceText.transform.localScale =
                Vector3.Lerp(balanceText.transform.localScale,
                    new Vector3(maxScaleIncrement, maxScaleIncrement, maxScaleIncrement), timer / timeOfAnimation);
            Canvas.alpha = Mathf.Lerp(Canvas.alpha, 1, timer / timeOfAnimation);
        }
        
        // The new number is written while the text is at its largest.
        UpdateBalance();

        timer = 0f;
        while (timer < timeOfAnimation)
        {
            yield return null;
            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0f, timeOfAnimation);
            balanceText.transform.localScale =
                Vector3.Lerp(balanceText.transform.localScale,
                    new Vector3(minScaleIncrement, minScaleIncrement, minScaleIncrement), timer / timeOfAnimation);
        }

        timer = 0f;
        while (timer < timeOfAnimation)
        {
            yield return null;
            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0f, timeOfAnimation);
            SetAlpha(1 - timer / timeOfAnimation);
        }
        // Ends fully transparent, so the panel stays hidden until the next StartAnimation or
        // StopAnimation.
        SetAlpha(0f);
    }
}
