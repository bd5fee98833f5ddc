/*
 * Adds press feedback to a UI Button. Pointer down shrinks it to 0.9 scale over 0.1 seconds and
 * registers it with ButtonsManager. Pointer up grows it back. Every onClick plays the click sound.
 * The OnCanClick broadcast from ButtonsManager switches interactable on every other GuiButton,
 * while the button stored as ClickedGuiButton keeps its own state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuiButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    private Button button;
    
    private bool isExit;
    
    private Vector3 normalScale = new Vector3(1, 1, 1);
    
    private Vector3 hoverScale = new Vector3(0.9f, 0.9f, 0.9f);
    private float animationTime = 0.1f;

    protected virtual void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(PlaySound);
        // This is a static event, so OnDestroy must unsubscribe, or a destroyed button would still
        // receive broadcasts.
        ButtonsManager.OnCanClick += ClickUpdate;
    }

    protected virtual void OnDestroy()
    {
        ButtonsManager.OnCanClick -= ClickUpdate;
    }

    public void PlaySound()
    {
        SoundController.Instance.PlayAdditionalSound(AdditionalSoundEnum.ButtonClick);
    }

    void OnEnable()
    {
        // Unity stops coroutines when the object is disabled, so this reset stops a button hidden
        // mid-press from coming back shrunk.
        transform.localScale = normalScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // While a click is already in progress, a second press gets no animation and does not
        // replace ClickedGuiButton.
        if (ButtonsManager.ButtonClicked)
        {
            return;
        }
        
        // Stopping the running animation first keeps a press animation and a release animation
        // from both writing the scale.
        StopAllCoroutines();
        StartCoroutine(AnimagteButton(true));
        ButtonsManager.ClickedGuiButton = this;
        ButtonsManager.Instance.ButtonDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        StopAllCoroutines();
        StartCoroutine(AnimagteButton(false));
        ButtonsManager.Instance.ButtonUp();
    }

    private void ClickUpdate(bool status)
    {
        if (ButtonsManager.ClickedGuiButton != this)
        {
            button.interactable = status;
        }
    }

    public void Click()
    {
        ButtonsManager.Instance.ButtonClick();
    }
    
    IEnumerator AnimagteButton(bool isDown)
    {
        // Starting from the current scale lets a release mid-press continue from, say, 0.95
        // instead of jumping.
        var startScale = transform.localScale;
        var endScale = isDown ? hoverScale : normalScale;

        float timer = 0f;

        while (timer < animationTime)
        {
            timer += Time.deltaTime;
            // The clamp makes the last step land exactly on t = 1.
            timer = Mathf.Clamp(timer, 0f, animationTime);

            transform.localScale = Vector3.Lerp(startScale, endScale, timer / animationTime);
            yield return null;
        }

        transform.localScale = endScale;
    }

    private void SetUpScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isExit = true;
    }
}
