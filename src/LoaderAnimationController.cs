/*
 * Runs the loading screen. It starts loading scene 1 asynchronously with activation held back and
 * allows activation after three seconds. Meanwhile it loops a wheel animation: a large clockwise
 * turn, then a small turn back. After the first large turn the wait text fades in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoaderAnimationController : MonoBehaviour {
    [SerializeField] private GameObject bg;
    [SerializeField] private Vector3 startPos;
    private Vector3 endPos;

    [Header("Logo")]
    [SerializeField] private CanvasGroup logoText;
    [SerializeField] private float logoAlphaDuration = 0.5f;

    [Header("Wheel")]
    [SerializeField] private Transform wheel;
    [SerializeField] private float scaleDuration = 0.15f;
    [SerializeField] private float bigRotationDuration = 0.8f;
    [SerializeField] private float smallRotationDuration = 0.8f;
    [SerializeField] private float bigRotation = 180f;
    [SerializeField] private float smallRotation = 30f;

    [Header("WaitText")]
    [SerializeField] private CanvasGroup waitText;
    [SerializeField] private float waitAlphaDuration = 0.5f;

    private AsyncOperation loadingOperation;

    void Start() {
        endPos = logoText.transform.localPosition;
        bg.SetActive(true);
        StartCoroutine(LoadLevel());
        StartCoroutine(Animate());
    }

    IEnumerator LoadLevel() {
        loadingOperation = SceneManager.LoadSceneAsync(1);
        // With activation off, the scene loads but is not switched to. The switch happens no
        // earlier than three scaled seconds after Start, even if loading finishes sooner.
        loadingOperation.allowSceneActivation = false;
        yield return new WaitForSeconds(3f);
        loadingOperation.allowSceneActivation = true;
    }

    IEnumerator Animate() {
        waitText.alpha = 0f;

        // This loop only waits logoAlphaDuration before the wheel starts; logoText itself is not
        // changed here.
        float timer = 0f;
        while(timer < logoAlphaDuration) {
            yield return null;
            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0f, logoAlphaDuration);
        }

        while(true) {
            timer = 0f;
            // Angles are read from the current rotation each cycle, so turns accumulate. With the
            // defaults, each cycle turns 180 degrees clockwise and 30 back, a net of 150.
            Vector3 startAngles = wheel.localEulerAngles;
            Vector3 endAngles = wheel.localEulerAngles;
            endAngles.z -= bigRotation;
            while(timer < bigRotationDuration) {
                yield return null;
                timer += Time.deltaTime;
                timer = Mathf.Clamp(timer, 0f, bigRotationDuration);
                wheel.eulerAngles = Vector3.Lerp(startAngles, endAngles, timer / bigRotationDuration);
            }

            ShowWaitText();

            timer = 0f;
            startAngles = wheel.localEulerAngles;
            endAngles = wheel.localEulerAngles;
            endAngles.z += smallRotation;
            while(timer < smallRotationDuration) {
                yield return null;
                timer += Time.deltaTime;
                timer = Mathf.Clamp(timer, 0f, smallRotationDuration);
                wheel.eulerAngles = Vector3.Lerp(startAngles, endAngles, timer / smallRotationDuration);
            }
        }
    }

    /// <summary>
    /// Static, so it stays set for the app session. If this scene loads again, WaitText does not
    /// run and waitText keeps the zero alpha set in Animate.
    /// </summary>
    static bool showOnce = false;

    void ShowWaitText() {
        if(!showOnce) {
            showOnce = true;
            StartCoroutine(WaitText());
        }
    }

    IEnumerator WaitText() {
        float timer = 0f;
        while(timer < waitAlphaDuration) {
            yield return null;
            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0f, waitAlphaDuration);
            // Alpha rises linearly from 0 to 1 over waitAlphaDuration.
            waitText.alpha = timer / waitAlphaDuration;
        }
    }
}
