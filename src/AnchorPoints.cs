/*
 * Collects the AnchorPoint components under this object once in Awake and hands out their world
 * positions on request.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnchorPoints : MonoBehaviour
{
    private List<AnchorPoint> points = new List<AnchorPoint>();

    private void Awake()
    {
        // GetComponentsInChildren includes this object and skips inactive children, so points
        // added or activated later are not seen.
        points = GetComponentsInChildren<AnchorPoint>().ToList();
    }

    public List<Vector3> GetPointsPositions()
    {
        // Positions are read at call time, in the order the components were found.
        return points.Select(point => point.transform.position).ToList();
    }
}
