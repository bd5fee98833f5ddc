/*
 * In Awake, collects the ShieldPoint components that are active on this object and its children.
 * On request it returns their current world positions, in hierarchy order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShieldPoints : MonoBehaviour
{
    private List<ShieldPoint> points = new List<ShieldPoint>();

    private void Awake()
    {
        points = GetComponentsInChildren<ShieldPoint>().ToList();
    }

    public List<Vector3> GetPointsPositions()
    {
        return points.Select(point => point.transform.position).ToList();
    }
}
