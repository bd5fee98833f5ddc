/*
 * Drives the in-game HUD. It shows the rounded score every frame, opens the police dialog and runs
 * the start-line countdown. It also animates anchor icons that fly from a world position to the
 * balance display. Anchors come from a pool that only grows, and each one starts a single balance
 * animation when its flight ends. When the game ends, every pooled anchor is sent back to the pool
 * and the balance display is refreshed and hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using CustomTools.Extensions.Core.Array;

public class GuiGameScreen : GuiBase
{
    [SerializeField] private Text pointsAmountText;
    [SerializeField] private GuiStartLine guiStartLine;
    [SerializeField] private GuiPoliceDialog guiPoliceDialog;
    [SerializeField] private GuiFlyingAnchor anchorUI;
    [SerializeField] private GuiCurrencyGameShower balanceText;
    [SerializeField] private RectTransform endPos;

    /// <summary>
    /// Pool of anchor icons, where an inactive entry counts as free. Entries are appended and never
    /// removed.
    /// </summary>
    private GuiFlyingAnchor[] pooledAnchors = new GuiFlyingAnchor[0];

    private const float timeOfAnimation = 0.3f;
    private const float maxScaleIncrement = 1.2f;
    private const float minScaleIncrement = 1.0f;

    private Vector3 cashedTransformUp;
    private float cashedOffset;

    private void Awake()
    {
        GameController.OnPoliceDialog += ShowPoliceDialog;
        PlayerController.OnGetAnchorPos += SpawnAnchor;
        balanceText.UpdateBalance();
        // The balance display starts invisible, and StopAll hides it again when the game ends.
        balanceText.SetAlpha(0);

        GameController.Instance.GameEnd.AddListener(StopAll);
    }

    private void OnDestroy()
    {
        GameController.OnPoliceDialog -= ShowPoliceDialog;
        PlayerController.OnGetAnchorPos -= SpawnAnchor;
    }

    private void StopAll()
    {
        for (int i = 0; i < pooledAnchors.Length; i++)
            pooledAnchors[i].ReturnToPool();
        balanceText.UpdateBalance();
        balanceText.StopAnimation();
        balanceText.SetAlpha(0);
    }

    public override void SetActive(bool status, float delay = 0)
    {
        base.SetActive(status, delay);
        if (status)
        {
            StartCoroutine(WaitAndStartAnimation(delay));
        }
    }

    System.Collections.IEnumerator WaitAndStartAnimation(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Waits the screen's own delay, then passes on what is left of TimeBeforeStart. For
        // example, 3 with a delay of 1 gives 2.
        guiStartLine.StartAnimationWithDelay(gameController.TimeBeforeStart - delay);
    }

    public void SetUpStartlineText(bool isContinue)
    {
        guiStartLine.SetStartText(isContinue);
    }

    private void Update()
    {
        // Rounds to the nearest whole point each frame, so 12.6 shows as 13.
        pointsAmountText.text = Mathf.RoundToInt(gameController.CurrentAmountOfPoints).ToString();
    }

    void ShowPoliceDialog()
    {
        guiPoliceDialog.SetActive(true);
    }

    void SpawnAnchor(Vector3 pos)
    {
        balanceText.StopAnimation();
        var anchor = GetAnchor();
        anchor.transform.SetParent(transform, false);
        // Converts the world position to screen space so the icon starts over the object, then
        // flies it to the balance display's anchor position.
        anchor.Init(Camera.main.WorldToScreenPoint(pos), balanceText.AnchorPosition);
        // Removing before adding stops a reused pooled anchor from holding the handler twice,
        // which would start the balance animation twice for one flight.
        anchor.OnFlyEnd -= BalanceTextAnimation;
        anchor.OnFlyEnd += BalanceTextAnimation;
    }

    GuiFlyingAnchor GetAnchor()
    {
        for (int i = 0; i < pooledAnchors.Length; i++)
        {
            // Reuses the first inactive anchor. A new one is instantiated and appended only when
            // every pooled anchor is active.
            if (!pooledAnchors[i].gameObject.activeSelf)
            {
                pooledAnchors[i].gameObject.SetActive(true);
                return pooledAnchors[i];
            }
        }
        var newAnchor = Instantiate(anchorUI);
        ArrayExtensions.Add(ref pooledAnchors, newAnchor);
        newAnchor.gameObject.SetActive(true);
        return newAnchor;
    }

    void BalanceTextAnimation(GuiFlyingAnchor anchor)
    {
        // Each flight gets one balance animation. The handler removes itself so the next flight of
        // this pooled anchor starts clean.
        anchor.OnFlyEnd -= BalanceTextAnimation;
        balanceText.StartAnimation();
    }
}
