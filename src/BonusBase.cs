/*
 * Base for TrailDependencyObject bonuses: spins the icon about y and the bubble about z at 90
 * degrees per second, a full turn every 4 seconds.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class BonusBase : TrailDependencyObject
{
    [SerializeField] private GameObject targetIconForAnimation;
    [SerializeField] private GameObject targetBubbleForAnimation;
    private const float speed = 90;

    private void Update()
    {
        targetIconForAnimation.transform.Rotate(0, speed * Time.deltaTime, 0);
        targetBubbleForAnimation.transform.Rotate(0, 0, speed * Time.deltaTime);
    }
}
