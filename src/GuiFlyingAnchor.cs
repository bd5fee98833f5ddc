/*
 * Moves an anchor sprite from a start point to an end point every frame. Each step lerps a
 * speed-times-deltaTime fraction of the remaining gap. The sprite fades once it is within 3 units
 * of the end. Within 0.5 units it resets itself, raises OnFlyEnd with itself and deactivates,
 * leaving the listener to reuse or discard it.
 */
using System;
using CustomTools.Extensions.Core.Action;
using UnityEngine;
using UnityEngine.UI;

public class GuiFlyingAnchor : MonoBehaviour
{
    public event Action<GuiFlyingAnchor> OnFlyEnd;

    [SerializeField] private float speed;

    [SerializeField] private Image anchorTransform;

    private RectTransform rectTransform;

    private Vector3 endPos;

    private bool isFlying;

    [SerializeField] private float colorDuration = 5f;

    private Color endColor;

    private Color startColor;

    private float dur;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        startColor = anchorTransform.color;
        endColor = startColor;
        endColor.a = 0;
    }

    public void Init(Vector3 start, Vector3 end)
    {
        // Places the start point on the z = 0 plane.
        start.z = 0;
        transform.position = start;
        endPos = end;
        Fly();
    }

    private void Fly()
    {
        isFlying = true;
    }

    private void Update()
    {
        if (isFlying)
        {
            // Each frame covers speed * deltaTime of the remaining gap. With speed 10 at 60 fps
            // that is about a sixth, so motion slows near the end and relies on the 0.5 threshold
            // to stop.
            transform.position = Vector2.Lerp(transform.position, endPos, speed * Time.deltaTime);
            // The child image moves only horizontally, toward the end x, and keeps its own height.
            anchorTransform.rectTransform.position = Vector3.Lerp(anchorTransform.rectTransform.position,
                new Vector3(endPos.x, anchorTransform.rectTransform.position.y, 0), speed * Time.deltaTime);
            if (Vector2.Distance(transform.position, endPos) <= 3f)
            {
                // dur is capped at 1 while colorDuration defaults to 5, so each frame's color
                // fraction is at most 0.2.
                dur += Time.deltaTime;
                dur = Mathf.Min(dur, 1);
                anchorTransform.color = Color.Lerp(anchorTransform.color, endColor, dur / colorDuration);
            }

            if (Vector2.Distance(transform.position, endPos) <= 0.5f)
            {
                isFlying = false;
                ReturnToPool();
            }
        }
    }

    public void ReturnToPool()
    {
        // Position, fade progress and color are reset before the event, so the next Init starts at
        // full color.
        transform.position = Vector3.zero;
        dur = 0f;
        anchorTransform.color = startColor;
        anchorTransform.rectTransform.position = Vector2.zero;
        OnFlyEnd.SafeInvoke(this);
        gameObject.SetActive(false);
    }
}
