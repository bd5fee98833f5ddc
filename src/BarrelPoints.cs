/*
 * Holds the BarrelPoint children found in Awake and returns the world positions of a random subset
 * of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BarrelPoints : MonoBehaviour
{
    private List<BarrelPoint> points = new List<BarrelPoint>();

    private void Awake()
    {
        points = GetComponentsInChildren<BarrelPoint>().ToList();
    }

    public List<Vector3> GetPointsPositions(int amount)
    {
        var result = new List<Vector3>();

        // Works on a copy so chosen points can be removed without changing points, and no point is
        // picked twice in one call.
        var tempPoints = new List<BarrelPoint>(points);

        for (var i = 0; i < amount; i++)
        {
            // Asking for more than exist returns them all: with 5 points and amount 7, 5
            // positions; amount 0 or less gives an empty list.
            if (tempPoints.Count == 0)
                break;

            var point = tempPoints[Random.Range(0, tempPoints.Count)];
            tempPoints.Remove(point);
            result.Add(point.transform.position);
        }

        return result;
    }
}
