/*
 * Shows a barrel's health as a bar that appears only briefly after a change. Each frame Update
 * compares the parent BarrelController's health with the last value seen; on a change it fades the
 * bar in while sliding it from offPosition to onPosition, holds it for half a second and fades it
 * out. Separately, the bar's x scale eases toward the health ratio and takes green, yellow or red
 * from its current width.
 */
using System.Collections;
using UnityEngine;

public class BarrelHealthBar : MonoBehaviour
{
    [SerializeField] private Vector2 onPosition;
    [SerializeField] private Vector2 offPosition;
    [SerializeField] private SpriteRenderer substrateBar;
    [SerializeField] private SpriteRenderer hpBar;
    [SerializeField] private Color redColour;
    [SerializeField] private Color yellowColour;
    [SerializeField] private Color greenColour;

    private BarrelController barrelController;

    private bool isHpBarVisible;
    /// <summary>
    /// The full-health x scale; every width is worked out as a fraction of it.
    /// </summary>
    private float startBarScale;

    const float speedOfAnimation = 0.25f;
    private int prevSyncedHp;
    private float speedOfChange = 4f;

    private void Awake()
    {
        barrelController = GetComponentInParent<BarrelController>();
        startBarScale = hpBar.transform.localScale.x;
    }

    private void OnEnable()
    {
        // The baseline is full health, so a barrel enabled at full health does not bring up the
        // bar.
        prevSyncedHp = barrelController.ClicksToDestroy;
    }

    private Color GetTargetColour(float ratio)
    {
        // Strictly greater: a ratio of exactly 0.75 is yellow and exactly 0.5 is red.
        if (ratio > 0.75f)
        {
            return greenColour;
        }

        if (ratio > 0.5f)
        {
            return yellowColour;
        }

        return redColour;
    }

    private void SetUpBarSizeAndColour()
    {
        var realHpRatio = barrelController.CurrentAmountOfHealth / (float) barrelController.ClicksToDestroy;

        var currentBarScale = hpBar.transform.localScale.x / startBarScale;

        if (currentBarScale != realHpRatio)
        {
            // direction 1 means the bar is wider than the health ratio and must shrink.
            var direction = currentBarScale > realHpRatio ? 1 : -1;

            // Moves 4 full widths per second in normalized units before scaling back: from 1.0
            // toward 0.5 at 0.02 s a frame, 1 - 0.08 = 0.92, times a start scale of 2 gives 1.84.
            currentBarScale -= direction * speedOfChange * Time.deltaTime;
            currentBarScale *= startBarScale;

            // Clamping to realHpRatio * startBarScale stops the bar exactly on target; if dividing
            // back does not reproduce the ratio exactly, later frames just clamp to the same
            // width.
            currentBarScale = direction == 1
                ? Mathf.Clamp(currentBarScale, realHpRatio * startBarScale, startBarScale)
                : Mathf.Clamp(currentBarScale, 0, realHpRatio * startBarScale);

            var scale = hpBar.transform.localScale;
            scale.x = currentBarScale;
            hpBar.transform.localScale = scale;

            // Colour is chosen from the width as a share of the full width, like the ratio.
            var colour = GetTargetColour(currentBarScale / startBarScale);
            // Keeps the current alpha so the fade from ShowHideAnimation is not overwritten.
            colour.a = hpBar.color.a;
            hpBar.color = colour;
        }
    }

    private void Update()
    {
        // Health is polled rather than pushed, so any change, from clicks or the debug keys,
        // brings up the bar.
        if (prevSyncedHp != barrelController.CurrentAmountOfHealth)
        {
            OnHpChanged();
        }

        SetUpBarSizeAndColour();

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            ShowOrHide(true);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            ShowOrHide(false);
        }
    }

    private void OnHpChanged()
    {
        prevSyncedHp = barrelController.CurrentAmountOfHealth;
        ShowOrHide(true);
    }

    void ShowOrHide(bool isShowing)
    {
        // Cancels any running fade or pending hide so each new change restarts the full show
        // cycle.
        StopAllCoroutines();
        StartCoroutine(ShowHideAnimation(isShowing));
    }

    IEnumerator ShowHideAnimation(bool isShowing)
    {
        while (true)
        {
            // Yields first, so the first alpha change happens on the next frame.
            yield return null;
            // Alpha moves 4 per second, so a full fade from 0 to 1 takes about 0.25 s.
            var delta = 4f * Time.deltaTime;

            if (!isShowing)
            {
                delta = -delta;
            }

            var substrateColour = substrateBar.color;
            substrateColour.a += delta;
            substrateColour.a = Mathf.Clamp(substrateColour.a, 0, 1f);
            substrateBar.color = substrateColour;

            var hpColour = hpBar.color;

            // Both bars share one alpha, taken from the substrate.
            hpColour.a = substrateColour.a;
            hpBar.color = hpColour;

            // Alpha doubles as the lerp factor, so the bar reaches onPosition exactly when it is
            // opaque.
            var pos = Vector3.Lerp(offPosition, onPosition, substrateColour.a);
            substrateBar.transform.localPosition = pos;

            if (substrateColour.a >= 1f || substrateColour.a <= 0)
            {
                break;
            }
        }

        //If it's showing, after a while hide it again
        if (isShowing)
        {
            yield return new WaitForSeconds(0.5f);
            // Started as a new coroutine, which a later ShowOrHide also stops.
            StartCoroutine(ShowHideAnimation(false));
        }
    }
}
