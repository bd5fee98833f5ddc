/*
 * Detects a horizontal swipe from mouse input on each frame. A press records the start position.
 * While the button is held, a horizontal drag wider than swipeResistanceX pixels sets the
 * direction to Left or Right. Releasing clears the start. Update first resets the direction to
 * None, so Direstion only holds for the frame it was set in.
 */
using System;
using UnityEngine;

public enum SwipeDirection
{
    None,
    Left,
    Right,
    Both
}

public class SwipeControl : MonoBehaviour
{
    [SerializeField] private RectTransform container;

    [SerializeField] private float moveSpeed = 0.1f;
    [SerializeField] private float swipeResistanceX = 50f;

    public float offset = 200f; 
    
    private Vector3? touchPosition = null;

    public event Action OnSwipeUpdate;
    public SwipeDirection Direstion => direction;

    private SwipeDirection direction;
    private bool isSwiping = false;
    Vector2 destinationPos;

    void Update()
    {
        direction = SwipeDirection.None;

        if (Input.GetMouseButtonDown(0))
        {
            // A start is recorded only when none is held, so a second press does not move it.
            if (touchPosition is null)
            {
                touchPosition = Input.mousePosition;
            }
        }

        if (touchPosition != null)
        {
            // Start minus current, so a drag to the right gives a negative x. From 100 to 180
            // gives -80, which counts as Right when the resistance is 50.
            Vector3? drag = touchPosition - Input.mousePosition;

            if (Mathf.Abs(drag.Value.x) > swipeResistanceX)
            {
                direction |= drag.Value.x < 0
                    ? SwipeDirection.Right
                    : SwipeDirection.Left;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // The start is cleared after the check, so the frame of release still reports a
            // direction.
            touchPosition = null;
        }
    }
}
