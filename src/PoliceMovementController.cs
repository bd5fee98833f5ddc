/*
 * Builds a police route as world positions from one of two edge colliders. When no alternative
 * collider is assigned, or the player is not on the alternative route, the main collider is used.
 * The points come out in reverse vertex order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PoliceMovementController : MonoBehaviour
{
    [SerializeField] private EdgeCollider2D rightAndMainMovement;
    [SerializeField] private EdgeCollider2D leftAndAlternativeMovement;
    [SerializeField] private AlternativeMovementController alternativeController;

    public List<Vector3> GetPoliceMovementPoints()
    {
        IEnumerable<Vector2> edges;

        List<Vector3> points = new List<Vector3>();
        if (leftAndAlternativeMovement == null)
        {
            // Reversed so the route runs from the collider's last vertex to its first.
            edges = rightAndMainMovement.points.Reverse();
        }
        else
        {
            if (alternativeController.IsPlayerOnAlternativeMovement)
            {
                edges = leftAndAlternativeMovement.points.Reverse();
            }
            else
            {
                edges = rightAndMainMovement.points.Reverse();
            }
        }

        foreach (var point in edges)
        {
            // Each point is converted with this component's transform, not with the collider's own
            // transform.
            points.Add(transform.TransformPoint(point));
        }

        return points;
    }
}
