/*
 * Wraps the boat's PolygonCollider2D and forwards collisions through OnObjectCollision. It
 * forwards every collision entry, and also every contact step while touching an object on the
 * "Coast" layer.
 */
using CustomTools.Extensions.Core.Action;
using System;
using UnityEngine;

public class PlayerCollider : MonoBehaviour
{
    PolygonCollider2D polygonCollider2D;

    public event Action<Collision2D> OnObjectCollision;

    void Awake()
    {
        polygonCollider2D = GetComponent<PolygonCollider2D>();
    }

    public void SetActive(bool isActive)
    {
        polygonCollider2D.enabled = isActive;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        OnObjectCollision.SafeInvoke(other);
    }

    private void OnCollisionStay2D(Collision2D other)
    {
        // Repeating coast contacts means a boat that stays on the coast keeps reporting, even
        // after the first hit was absorbed.
        if(LayerMask.LayerToName(other.gameObject.layer) == "Coast")
        {
            OnObjectCollision.SafeInvoke(other);
        }

    }
}
