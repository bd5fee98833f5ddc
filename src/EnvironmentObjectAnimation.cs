/*
 * Bobs a rock sprite between two local heights each frame, and scales and fades its shadow to
 * match the height. MoveRock runs before CalculateShadow, so the shadow reads this frame's
 * position.
 */
using UnityEngine;

public class EnvironmentObjectAnimation : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer rockObject;

    [SerializeField]
    private SpriteRenderer shadowObject;

    [SerializeField]
    private float minPosition;

    [SerializeField]
    private float maxPosition;
    
    [SerializeField]
    private float minShadowScale = 1f;

    [SerializeField]
    private float maxShadowScale = 1.25f;
    
    [SerializeField]
    private float minShadowAlpha = 0.4f;
    
    [SerializeField]
    private float speed = 0.15f;
    
    [SerializeField]
    private float speedBonusPower = 5f;


    /// <summary>
    /// Starts false, so the rock first moves down.
    /// </summary>
    private bool isMovingUp;

    private void Update() {
        MoveRock();
        CalculateShadow();
    }

    private void MoveRock() {
        Vector3 rockObjectPosition = rockObject.transform.localPosition;
        float mediumPosition = (maxPosition + minPosition) / 2;
        // Distance from the midpoint as a fraction of half the range: 0 in the middle, 1 at either
        // end. minPosition must be below maxPosition.
        float speedRate = isMovingUp
            ? Mathf.Abs(mediumPosition - rockObjectPosition.y) / Mathf.Abs(mediumPosition - minPosition)
            : Mathf.Abs(mediumPosition - rockObjectPosition.y) / Mathf.Abs(mediumPosition - maxPosition);
        // Speed goes from speed at the ends up to speed times (1 + speedBonusPower) in the middle.
        // Example: min 0, max 1, y 0.25 gives a rate of 0.5, so 0.15 + 5 × 0.15 × 0.5 = 0.525
        // units per second.
        float currentSpeed = (speed + speedBonusPower * speed * (1 - speedRate)) * Time.deltaTime;
        rockObjectPosition.y += isMovingUp ? currentSpeed : -currentSpeed;

        if (rockObjectPosition.y > maxPosition) {
            rockObjectPosition.y = maxPosition;
            isMovingUp = false;
        }

        if (rockObjectPosition.y < minPosition) {
            rockObjectPosition.y = minPosition;
            isMovingUp = true;
        }

        rockObject.transform.localPosition = rockObjectPosition;
    }

    private void CalculateShadow() {
        Vector3 rockObjectPosition = rockObject.transform.localPosition;
        // 0 at the bottom and 1 at the top; at 0.5 with the default values, alpha is 0.7 and scale
        // is 1.125.
        float percent = (rockObjectPosition.y - minPosition) / (maxPosition - minPosition);


        Color shadowObjectColor = shadowObject.color;
        shadowObjectColor.a = 1 - (1 - minShadowAlpha) * percent;
        shadowObject.color = shadowObjectColor;
        
        float shadowObjectScale = minShadowScale + (maxShadowScale - minShadowScale) * percent;
        shadowObject.transform.localScale = new Vector3(shadowObjectScale, shadowObjectScale, shadowObjectScale);
    }
}
