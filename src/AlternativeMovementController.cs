/*
 * Tracks whether a collider on the layer named "Player" has entered this object's 2D trigger and
 * not yet left it.
 */
using UnityEngine;
using UnityEngine.Events;

public class AlternativeMovementController : MonoBehaviour
{
    public bool IsPlayerOnAlternativeMovement { get; set; }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "Player")
        {
            IsPlayerOnAlternativeMovement = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "Player")
        {
            IsPlayerOnAlternativeMovement = false;
        }
    }
}
