/*
 * Turns a touch in the lower screen half into wheel steering. While enabled, each FixedUpdate
 * first aims the wheel at the touch reported by InputObrobator, or eases it back to its start
 * orientation. It then converts the change since the previous step into a signed angle. Each angle
 * starts an AddRotation coroutine that adds an impulse to CurrentWheelRotation and then removes
 * it. SetActive shows or hides the wheel with an overshooting scale animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class Handwheel : MonoBehaviour {
    public static Handwheel Instance;

    /// <summary>
    /// Up direction captured in Awake; the released wheel eases back toward it.
    /// </summary>
    private Vector3 startVectorUp;
    [SerializeField] public float actionTime = 0.2f;
    private float speed = 2f;
    /// <summary>
    /// Scale animations pass this value before settling on their target.
    /// </summary>
    private float scaleOverDo = 1.15f;
    private const float speedToReturnBack = 10f;

    private bool isHandWheelReady;
    private InputObrobator inputObrobator;

    [SerializeField] private Image handWheelImage;
    [SerializeField] private TutorialWheelHandController tutorialHand;
    [SerializeField] private AnimationCurve handWheelCurve;

    /// <summary>
    /// Wheel up direction before the current step; CalculateWheelRotation compares the current up
    /// against it.
    /// </summary>
    private Vector3 cashedTransformUp;
    private float cashedOffset;
    private bool isCoroutineWorking;

    public float CurrentWheelRotation {
        get;
        private set;
    }

    private void Awake() {
        Instance = this;
        startVectorUp = transform.up;
    }

    private void Start() {
        inputObrobator = InputObrobator.Instance;
        SetUpScaleOfHandWheel(0f);
        ChangeHandwheelSprite(GameController.Instance.GetPlayerBoat());
        GameController.Instance.PlayerBoatHasBeenUpdated.AddListener(ChangeHandwheelSprite);
    }

    void ChangeHandwheelSprite(Boat boat) {
        handWheelImage.sprite = boat.HandwheelSprite;
    }

    private void FixedUpdate() {
        if(isHandWheelReady) {
            RotateWheel();
            CalculateWheelRotation();
        }
    }

    private void RotateWheel() {
        Vector3 vectorUp = (Vector3) inputObrobator.HandWheelTouchPosition - transform.position;

        if(inputObrobator.IsHandWheelDownPressed) {
            tutorialHand.Hide();
            cashedTransformUp = vectorUp;
            // On the first frame of a touch, the tutorial hand is hidden and the offset between
            // the wheel angle and the touch direction is stored. Later pressed steps subtract that
            // offset after aiming at the touch.
            cashedOffset = transform.eulerAngles.z - GetAngle(transform.up, vectorUp);
        }

        if(inputObrobator.IsHandWheelPressed) {
            // Saving up before aiming means CalculateWheelRotation measures only this step's turn.
            cashedTransformUp = transform.up;
            transform.up = vectorUp;

            Vector3 temp = transform.eulerAngles;
            temp.z -= cashedOffset;
            transform.eulerAngles = temp;
        } else {
            // When released, the previous up is reset after easing, so the return movement yields
            // a zero angle and adds no steering.
            transform.up = Vector3.Lerp(transform.up, startVectorUp, speedToReturnBack * Time.fixedDeltaTime);
            cashedTransformUp = transform.up;
        }
    }

    void CalculateWheelRotation() {
        var cross = Vector3.Cross(transform.up, cashedTransformUp);
        // A clockwise turn gives a positive cross z and therefore a negative angle. For example,
        // up moving from (0,1) to (1,0) yields -90.
        var direction = cross.z >= 0 ? -1 : 1;
        var angle = direction * Vector3.Angle(transform.up, cashedTransformUp);
        // Turns below 0.01 degrees start no impulse.
        if(Math.Abs(angle) > 0.01f) {
            StartCoroutine(AddRotation(angle));
        }
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Alpha1)){
            StartCoroutine(AddRotation(10));
        }
    }

    /// <summary>
    /// In the first half of actionTime, adds rotation times the curve's rise per fixed step, then
    /// subtracts the same increments over the second half. Because both halves use the same timer
    /// steps, CurrentWheelRotation ends where it began. With actionTime 0.2 and fixedDeltaTime
    /// 0.02, each half runs about five steps.
    /// </summary>
    IEnumerator AddRotation(float rotation) {
        float timer = 0f;
        float halfTime = actionTime / 2f;
        while(timer < halfTime) {
            var prev = handWheelCurve.Evaluate(timer / (halfTime));
            var cur = handWheelCurve.Evaluate((timer + Time.fixedDeltaTime) / (halfTime));
            CurrentWheelRotation += (cur - prev) * rotation;

            timer += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        timer = 0f;
        while(timer < halfTime) {
            var prev = handWheelCurve.Evaluate(timer / (halfTime));
            var cur = handWheelCurve.Evaluate((timer + Time.fixedDeltaTime) / (halfTime));
            CurrentWheelRotation -= (cur - prev) * rotation;
            timer += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        yield break;
    }

    /// <summary>
    /// Uses the same sign rule as CalculateWheelRotation: a clockwise angle from from to to comes
    /// out negative.
    /// </summary>
    float GetAngle(Vector3 from, Vector3 to) {
        var cross = Vector3.Cross(from, to);
        var direction = cross.z >= 0 ? -1 : 1;
        return direction * Vector3.Angle(from, to);
    }

    public void SetActive(bool status) {
        isHandWheelReady = status;

        if(status) {
            tutorialHand.Show();
        } else {
            tutorialHand.Hide();
        }
        StartCoroutine(OnDisEnAbleCoroutine(status));
    }

    IEnumerator OnDisEnAbleCoroutine(bool isEnabling) {
        // Waits for a running scale animation, so quick toggles play one after another instead of
        // both changing the scale.
        while(isCoroutineWorking) {
            yield return null;
        }

        isCoroutineWorking = true;
        // Both directions first grow to scaleOverDo and then shrink to the target. With speed 2,
        // enabling takes about 0.575 s to reach 1.15 and 0.075 s to settle at 1.
        float scale = (isEnabling) ? 0f : 1f;

        while(scale < scaleOverDo) {
            yield return null;
            scale += Time.deltaTime * speed;
            scale = Mathf.Clamp(scale, 0f, scaleOverDo);
            SetUpScaleOfHandWheel(scale);
        }

        float targetScale = (isEnabling) ? 1f : 0f;

        while(scale > targetScale) {
            yield return null;
            scale -= Time.deltaTime * speed;
            scale = Mathf.Clamp(scale, targetScale, scaleOverDo);
            SetUpScaleOfHandWheel(scale);
        }

        isCoroutineWorking = false;

        yield break;
    }

    void SetUpScaleOfHandWheel(float scale) {
        transform.localScale = new Vector2(scale, scale);
    }
}
