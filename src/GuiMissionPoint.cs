/*
 * Pulsing dot. SetActive(false) hides it and stops the pulse. SetActive(true) shows it and, when
 * the object is active, starts an endless loop that raises and lowers the CanvasGroup alpha with a
 * pause between.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GuiMissionPoint : MonoBehaviour
{
    [SerializeField]
    private Transform point;
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private float animationTimer = 0.7f;
    [SerializeField]
    private float waitTimer = 0.5f;

    private void Awake()
    {
        canvasGroup = point.GetComponent<CanvasGroup>();
    }

    public void SetActive(bool status)
    {
        if (!status)
        {
            canvasGroup.alpha = 0;
            StopAllCoroutines();
        }
        else
        {
            canvasGroup.alpha = 1;
            // Unity cannot start a coroutine on an inactive object, so an inactive dot is only
            // made visible.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                // Replaces a pulse already running, so repeated calls keep one.
                StopAllCoroutines();
                StartCoroutine(Animate());
            }
        }
    }

    IEnumerator Animate()
    {
        float timer = 0;
        while (true)
        {
            timer = 0;
            while (timer < animationTimer)
            {
                yield return null;
                timer += Time.deltaTime;
                timer = Mathf.Clamp(timer, 0, animationTimer);
                // The alpha rises from 0.5 toward 1.5 over animationTimer. With 0.7 seconds, after
                // 0.35 seconds the value is 1.0.
                canvasGroup.alpha = (timer / animationTimer) + 0.5f;
            }

            yield return new WaitForSeconds(waitTimer);
            timer = 0;
            while (timer < animationTimer)
            {
                yield return null;
                timer += Time.deltaTime;
                timer = Mathf.Clamp(timer, 0, animationTimer);
                // Mirrors the rise, going from 1.5 back down to 0.5.
                canvasGroup.alpha = 1 - (timer / animationTimer) + 0.5f;
            }
        }
    }
}
