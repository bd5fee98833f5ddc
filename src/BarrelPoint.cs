/*
 * Marks a barrel spawn position, sampled by BarrelPoints, and draws a red circle around it in the
 * editor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BarrelPoint : MonoBehaviour
{
    private const float radius = 0.75f;

    /// <summary>
    /// Editor-only circle of radius 0.75, one segment a degree.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        // Zero means no previous point yet, so lines start from the second angle.
        var prevPos = Vector3.zero;

        //DrawTail
        for (var i = 0; i < 360; i++)
        {
            var x = radius * Mathf.Cos(i * Mathf.Deg2Rad);
            var y = radius * Mathf.Sin(i * Mathf.Deg2Rad);

            Vector3 newPos = transform.position + new Vector3(x, y, 0);

            if (prevPos != Vector3.zero)
            {
                Gizmos.DrawLine(prevPos, newPos);
            }

            prevPos = newPos;
        }
    }
}
