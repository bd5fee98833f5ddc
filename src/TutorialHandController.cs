/*
 * A tutorial hand whose motion is chosen by movementType. inSquare swings it along an arc above a
 * centre point and fades it through a CanvasGroup. inLine bobs it vertically, plays particles at
 * local y 0 or below, and fades only the sprite. Show and the deactivation at the end of a fade
 * apply only to inSquare.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public enum MovementType
{ 
    inSquare = 0,
    inLine = 1
}

public class TutorialHandController : MonoBehaviour
{
    [SerializeField]
    private float RotateSpeed = 5f;
    [SerializeField]
    private float amplitude = 0.5f;
    [SerializeField]
    private float frequency = 1f;

    [SerializeField]
    private float anfleOffset = 2;
    private float radius = 2;
    [SerializeField]
    private MovementType movementType;

    [SerializeField]
    private Transform transformRadius;
    [SerializeField]
    private ParticleSystem system;
    [SerializeField]
    private SpriteRenderer hand;
    [SerializeField]
    private CanvasGroup canvasGroup;

    private Vector2 _centre;
    private float _angle;
    private Vector3 tempPos;

    private bool right;

    void Start()
    {
        // inSquare works in world space, with radius equal to the vertical distance to
        // transformRadius; inLine works in local space.
        if (movementType == MovementType.inSquare)
        {
            _centre = transform.position;
            radius = transformRadius.position.y - _centre.y;
        }
        else
        { 
            _centre = transform.localPosition;
        }
    }

    void Update()
    {
        if (movementType == MovementType.inSquare)
        {
            if (right)
            {
                // _angle is in radians, moves at RotateSpeed per second and reverses at
                // ±anfleOffset; with the defaults, one full sweep of 4 radians takes 0.8 seconds.
                _angle += RotateSpeed * Time.deltaTime;
                if (_angle >= anfleOffset)
                {
                    right = false;
                }
            }
            else
            {
                _angle -= RotateSpeed * Time.deltaTime;
                if (_angle <= -anfleOffset)
                {
                    right = true;
                }
            }
            // Using (sin, cos) puts angle 0 straight above the centre at distance radius.
            Vector2 offset = new Vector2(Mathf.Sin(_angle), Mathf.Cos(_angle)) * radius;
            transform.position = _centre + offset;
        }
        else
        {
            tempPos = _centre;
            // The period is 2 / frequency seconds, and the hand moves ±amplitude around _centre.
            tempPos.y += Mathf.Sin(Time.fixedTime * Mathf.PI * frequency) * amplitude;
            transform.localPosition = tempPos;
            if (transform.localPosition.y <= 0f && !system.isPlaying)
            {
                system.Play();
            }
        }
    }

    public void UpdateSystem()
    {
        // Zeroes the local position and takes it as the new centre, in local space as inLine's
        // Update uses.
        transform.localPosition = Vector3.zero;
        _centre = transform.localPosition;
    }

    public void Hide()
    {
        StartCoroutine(FadeOut());
    }

    public void Show()
    {
        // In inLine mode Show does nothing.
        if (movementType == MovementType.inSquare)
        {
            // A fade still running from Hide would hide the hand again.
            StopAllCoroutines();
            canvasGroup.gameObject.SetActive(true);
            canvasGroup.alpha = 1f;
        }
    }

    IEnumerator FadeOut()
    {
        float progress = 0f;

        while (progress < 1f)
        {
            progress += Time.deltaTime * 2f;
            FadeHand(1f - progress);
            yield return null;
        }
        // inLine leaves the object active with its sprite faded out.
        if (movementType == MovementType.inSquare)
        {
            canvasGroup.gameObject.SetActive(false);
        }
    }

    void FadeHand(float alpha)
    {
        // inSquare fades the whole CanvasGroup, while inLine changes only the sprite's alpha.
        if (movementType == MovementType.inSquare)
        {
            canvasGroup.alpha = alpha;
        }
        else
        {
            Color color = hand.color;
            color.a = alpha;
            hand.color = color;
        }
    }
}
