/*
 * Draws a white circle of radius 0.5 around the object in the editor scene view, made of short
 * line segments one degree apart.
 */
using UnityEngine;

public class ShieldPoint : MonoBehaviour
{
    private const float radius = 0.5f;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Vector3 oldPoint = Vector3.zero;
        // One segment a degree, turned into radians for Cos and Sin.
        for (int i = 0; i < 360; i++)
        {
            float x = radius * Mathf.Cos(i * Mathf.Deg2Rad);
            float y = radius * Mathf.Sin(i * Mathf.Deg2Rad);
            Vector3 newPoint = transform.position + new Vector3(x, y, 0);

            // oldPoint starts at zero, so nothing is drawn for the first point, which has nothing
            // before it.
            if (oldPoint != Vector3.zero)
            {
                Gizmos.DrawLine(oldPoint, newPoint);
            }

            oldPoint = newPoint;
        }
    }
}
