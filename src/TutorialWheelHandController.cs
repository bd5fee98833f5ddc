/*
 * A tutorial hand that swings along an arc above its starting point, with the angle oscillating
 * between ±anfleOffset radians. On Hide it fades its CanvasGroup out over about half a second.
 * Show cancels any fade and restores full opacity.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialWheelHandController : MonoBehaviour
{
    [SerializeField]
    private float RotateSpeed = 5f;
    [SerializeField]
    private float anfleOffset = 2;
    [SerializeField]
    private Transform transformRadius;
    [SerializeField]
    private CanvasGroup canvasGroup;

    private Vector2 _centre;
    private float _angle;
    private float radius = 2;
    private bool right;

    void Start()
    {
        _centre = transform.position;
        // The radius is the vertical world distance from the start point to transformRadius,
        // measured once.
        radius = transformRadius.position.y - _centre.y;
    }

    void Update()
    {
        if (right)
        {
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
        // Angle 0 puts the hand straight above the centre, and sin gives the sideways offset.
        Vector2 offset = new Vector2(Mathf.Sin(_angle), Mathf.Cos(_angle)) * radius;
        transform.position = _centre + offset;
    }

    public void Hide()
    {
        // A coroutine cannot start on an inactive object, so Hide returns when the object is
        // already hidden.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        float progress = 0f;

        while (progress < 1f)
        {
            progress += Time.deltaTime * 2f;
            canvasGroup.alpha = 1f - progress;
            yield return null;
        }
        // Runs once alpha has reached zero or below, hiding the CanvasGroup's GameObject.
        canvasGroup.gameObject.SetActive(false);
    }

    public void Show()
    {
        // A fade still running from Hide would hide the hand again.
        StopAllCoroutines();
        canvasGroup.gameObject.SetActive(true);
        canvasGroup.alpha = 1f;
    }
}
