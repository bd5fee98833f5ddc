/*
 * Places a sprite segment so its entry point meets the previous segment's exit point, and lends it
 * pooled scenery objects while it lives. Entry and exit points sit on the sprite's bounds, offset
 * from the transform position and turned by its rotation, while GetDirection gives unrotated world
 * axes. SetTailAfterAnotherTail first rotates the segment by the previous segment's exit angle,
 * then shifts it into place. Start takes one object from EnvironmentHolder per child point, and
 * OnDestroy deactivates them so the holder can reuse them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Color = UnityEngine.Color;

public class DemoTail : MonoBehaviour {
    private SpriteRenderer _spriteRender;
    /// <summary>
    /// Looked up on first use and then cached; GetPoint reads the sprite bounds through it, so a
    /// SpriteRenderer must sit on this object.
    /// </summary>
    private SpriteRenderer spriteRender => _spriteRender ??= GetComponent<SpriteRenderer>();

    [SerializeField]
    private Direction inPoint;
	
    /// <summary>
    /// Only feeds the green gizmo and GetCurrentInDirection; SetTailAfterAnotherTail doesn't read
    /// it.
    /// </summary>
    [SerializeField]
    private Direction inDirection;
    
    [SerializeField]
    private Direction outPoint;
    
    /// <summary>
    /// Also chooses the rotation given to the next segment through GetCurrentOutDirectionInAngle.
    /// </summary>
    [SerializeField]
    private Direction outDirection;

    
    private EnvironmentPoints environmentPoints;
    private EnvironmentHolder environmentHolder;
    /// <summary>
    /// Filled in Start and kept so OnDestroy can hand the objects back.
    /// </summary>
    private readonly List<EnvironmentObject> envObjs = new List<EnvironmentObject>();
    
    private void Awake()
    {
        // Found in Awake so it is ready when Start reads the point positions.
        environmentPoints = GetComponentInChildren<EnvironmentPoints>();
    }

    private void Start()
    {
        environmentHolder = EnvironmentHolder.Instance;
        // Done in Start because EnvironmentHolder.Instance is set in that holder's Awake.
        SetEnvironmentObjects();
    }
    
    /// <summary>
    /// Draws the entry as a green arrow that starts at the in point and the exit as a yellow arrow
    /// that ends at the out point, each one unit long along its world-axis direction.
    /// </summary>
    private void OnDrawGizmos() {
        Gizmos.color = Color.green;
        
        Vector3 inDirectionPos = GetDirection(inDirection);
        Vector3 inPointPos = GetPoint(inPoint);
        Vector3 endPoint = inPointPos + inDirectionPos;
        Gizmos.DrawLine(inPointPos, endPoint);
        // The two head strokes are 0.5 long, turned 205 and 155 degrees about the look rotation's
        // y axis, that is 25 degrees either side of straight back from the tip.
        Vector3 inDirection1 = Quaternion.LookRotation(inDirectionPos) * Quaternion.Euler(0, 25 + 180, 0) * new Vector3(0, 0, 1);
        Vector3 inDirection2 = Quaternion.LookRotation(inDirectionPos) * Quaternion.Euler(0, 25 + 130, 0) * new Vector3(0, 0, 1);
        Gizmos.DrawRay(endPoint, inDirection1 * 0.5f);
        Gizmos.DrawRay(endPoint, inDirection2 * 0.5f); 
        
        Gizmos.color = Color.yellow;
        
        Vector3 outDirectionPos = GetDirection(outDirection);
        Vector3 outPointPos = GetPoint(outPoint);
        Vector3 startPoint = outPointPos - outDirectionPos;
        Gizmos.DrawLine(startPoint, outPointPos);

        Vector3 outDirection1 = Quaternion.LookRotation(outDirectionPos) * Quaternion.Euler(0, 25 + 180, 0) * new Vector3(0, 0, 1);
        Vector3 outDirection2 = Quaternion.LookRotation(outDirectionPos) * Quaternion.Euler(0, 25 + 130, 0) * new Vector3(0, 0, 1);
        Gizmos.DrawRay(outPointPos, outDirection1 * 0.5f);
        Gizmos.DrawRay(outPointPos, outDirection2 * 0.5f); 
    }

    /// <summary>
    /// Offsets from the transform position by the sprite's bounds extents, half its size in sprite
    /// units with no scale applied: edges use the full extent, and diagonals use the full y extent
    /// with half the x extent. The offset is then rotated by the transform's Euler angles. Example:
    /// extents (2, 1), position at the origin, z rotation 90, Right: offset (2, 0, 0) turns to (0,
    /// 2, 0). Any other value returns the position itself.
    /// </summary>
    private Vector3 GetPoint(Direction direction)
    {
        Vector3 originalPosition = transform.position;
        Vector3 extents = spriteRender.sprite.bounds.extents;

        switch (direction)
        {
            case Direction.Right:
            {
                Vector3 point = originalPosition;
                point.x = originalPosition.x + extents.x;
                
                point = Quaternion.Euler(transform.eulerAngles) * (point - originalPosition);
                return originalPosition + point;
            }
            case Direction.Left:
            {
                Vector3 point = originalPosition;
                point.x = originalPosition.x - extents.x;
                
                point = Quaternion.Euler(transform.eulerAngles) * (point - originalPosition);
                return originalPosition + point;
            }
            case Direction.Up:
            {
                Vector3 point = originalPosition;
                point.y = originalPosition.y + extents.y;
                
                point = Quaternion.Euler(transform.eulerAngles) * (point - originalPosition);
                return originalPosition + point;
            }
            case Direction.UpRight:
            {
                Vector3 point = originalPosition;
                point.y = originalPosition.y + extents.y;
                point.x = originalPosition.x + extents.x / 2;
                
                point = Quaternion.Euler(transform.eulerAngles) * (point - originalPosition);
                return originalPosition + point;
            }
            case Direction.UpLeft:
            {
                Vector3 point = originalPosition;
                point.y = originalPosition.y + extents.y;
                point.x = originalPosition.x - extents.x / 2;
                
                point = Quaternion.Euler(transform.eulerAngles) * (point - originalPosition);
                return originalPosition + point;
            }
            case Direction.Down:
            {
                Vector3 point = originalPosition;
                point.y = originalPosition.y - extents.y;
                
                point = Quaternion.Euler(transform.eulerAngles) * (point - originalPosition);
                return originalPosition + point;
            }
            case Direction.DownRight:
            {
                Vector3 point = originalPosition;
                point.y = originalPosition.y - extents.y;
                point.x = originalPosition.x + extents.x / 2;
                
                point = Quaternion.Euler(transform.eulerAngles) * (point - originalPosition);
                return originalPosition + point;
            }
            case Direction.DownLeft:
            {
                Vector3 point = originalPosition;
                point.y = originalPosition.y - extents.y;
                point.x = originalPosition.x - extents.x / 2;
                
                point = Quaternion.Euler(transform.eulerAngles) * (point - originalPosition);
                return originalPosition + point;
            }
            default:
                return originalPosition;
        }
    }
    
    /// <summary>
    /// Fixed world axes, not turned by the transform's rotation; diagonal cases keep only their
    /// vertical part.
    /// </summary>
    private Vector3 GetDirection(Direction direction)
    {
        switch (direction)
        {
            case Direction.Right:
                return Vector3.right;
            case Direction.Left:
                return Vector3.left;
            case Direction.Up:
                return Vector3.up;
            case Direction.Down:
                return Vector3.down;
			
            case Direction.UpRight:
                return Vector3.up;
            case Direction.UpLeft:
                return Vector3.up;
            case Direction.DownRight:
                return Vector3.down;
            case Direction.DownLeft:
                return Vector3.down;
            default:
                return Vector3.zero;
        }
    }

    public Vector3 GetCurrentInPoint()
    {
        return GetPoint(inPoint);
    }
    
    public Vector3 GetCurrentOutPoint()
    {
        return GetPoint(outPoint);
    }
    
    public Vector3 GetCurrentInDirection()
    {
        return GetDirection(inDirection);
    }
    
    public Vector3 GetCurrentOutDirection()
    {
        return GetDirection(outDirection);
    }


    /// <summary>
    /// Z rotation in degrees that turns Vector3.up onto the out direction counterclockwise, so Left
    /// is 90, Down 180 and Right 270. Diagonals count as Up or Down, matching GetDirection.
    /// </summary>
    public float GetCurrentOutDirectionInAngle()
    {
        switch (outDirection)
        {
            case Direction.Right:
                return 270;
            case Direction.Left:
                return 90;
            case Direction.Up:
                return 0;
            case Direction.Down:
                return 180;
			
            case Direction.UpRight:
                return 0;
            case Direction.UpLeft:
                return 0;
            case Direction.DownRight:
                return 180;
            case Direction.DownLeft:
                return 180;
            default:
                return 0;
        }
    }

    /// <summary>
    /// The rotation must be set before the in point is read, because GetPoint uses the current
    /// rotation. Example: a previous segment at z 0 with its out side Right gives 270, and the in
    /// point's offset from this position is then subtracted from the previous out point so the two
    /// points meet. X and y rotation are reset to 0.
    /// </summary>
    public void SetTailAfterAnotherTail(DemoTail prevTail)
    {
        float currentAngle = prevTail.GetCurrentOutDirectionInAngle() + prevTail.transform.eulerAngles.z;

		transform.eulerAngles = new Vector3(0, 0, currentAngle);

		Vector3 currentInPoint = GetCurrentInPoint();
		Vector3 vec = currentInPoint - transform.position;

		transform.position = prevTail.GetCurrentOutPoint() - vec;
    }
    
    /// <summary>
    /// One pooled object for each child EnvironmentPoint, moved to that point's world position as
    /// it stands when Start runs.
    /// </summary>
    private void SetEnvironmentObjects()
    {
        List<Vector3> envPoints = environmentPoints.GetPointsPositions();
        foreach (Vector3 envPoint in envPoints)
        {
            EnvironmentObject envObj = environmentHolder.GetEnvironmentObject();
            envObjs.Add(envObj);
            envObj.transform.position = envPoint;
        }
    }
    
    /// <summary>
    /// Deactivating returns each object to EnvironmentHolder, which reuses inactive ones; Unity's
    /// null check skips objects that are already destroyed.
    /// </summary>
    private void OnDestroy()
    {
        foreach (EnvironmentObject envObj in envObjs)
        {
            if (envObj != null)
            {
                envObj.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Takes the first EdgeCollider2D on this object or its children, reverses its points and
    /// converts them to world space through this segment's transform, not the collider's own. Each
    /// call builds a new list.
    /// </summary>
    public List<Vector3> GetDemoMovementPoints()
    {
        EdgeCollider2D edgeCollider2D = GetComponentInChildren<EdgeCollider2D>();
        IEnumerable<Vector2> reversed = edgeCollider2D.points.Reverse();
        List<Vector3> worldPoints = new List<Vector3>();
        foreach (var point in reversed)
        {
            worldPoints.Add(transform.TransformPoint(point));
        }

        return worldPoints;
    }
}
