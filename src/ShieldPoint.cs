using UnityEngine;

public class ShieldPoint : MonoBehaviour
{
    private const float radius = 0.5f;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Vector3 oldPoint = Vector3.zero;
        // The loop feeds whole numbers as radians, so the segments wrap the circle many times
        // rather than stepping one degree.
        for (int i = 0; i < 360; i++)
        {
            float x = radius * Mathf.Cos(i);
            float y = radius * Mathf.Sin(i);
            Vector3 newPoint = transform.position + new Vector3(x, y, 0);

            // The zero check skips the first segment from the origin.
            if (oldPoint != Vector3.zero)
            {
                Gizmos.DrawLine(oldPoint, newPoint);
            }

            oldPoint = newPoint;
        }
    }
}
