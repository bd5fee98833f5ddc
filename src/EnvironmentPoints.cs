/*
 * Marks scenery spots. Each EnvironmentPoint draws a blue unit circle in the editor, and
 * EnvironmentPoints collects the points under it in Awake and returns their current world
 * positions as a new list on each call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnvironmentPoint : MonoBehaviour
{
    private const float radius = 1f;
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Vector3 prevPoint = Vector3.zero;
        // Steps one degree at a time; the first step only stores a point, so 359 segments are
        // drawn and the last degree stays open.
        for (int i = 0; i < 360; i++)
        {
            float x = radius * Mathf.Cos(i * Mathf.Deg2Rad);
            float y = radius * Mathf.Sin(i * Mathf.Deg2Rad);
            Vector3 point = transform.position + new Vector3(x, y);

            if (prevPoint != Vector3.zero)
            {
                Gizmos.DrawLine(prevPoint, point);
            }
            prevPoint = point;
        }
    }
}

public class EnvironmentPoints : MonoBehaviour
{
    private List<EnvironmentPoint> points = new List<EnvironmentPoint>();

    private void Awake()
    {
        // GetComponentsInChildren also includes a point on this object itself.
        points = GetComponentsInChildren<EnvironmentPoint>().ToList();
    }

    public List<Vector3> GetPointsPositions()
    {
        return points.Select(point => point.transform.position).ToList();
    }
}
