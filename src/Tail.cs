/*
 * Describes one track segment: a sprite with an entry and an exit point on its edges, each with a
 * direction. A new segment is chained to the previous one by rotating it to the previous exit's
 * angle and moving its entry point onto that exit point. On Start it pulls environment objects,
 * and unless named "Start" barrels, from the shared holders and places them at child point
 * markers. Every object it places is tied to trailDestroyed, so destroying the segment or calling
 * HideAll deactivates all of them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class Tail : MonoBehaviour {
	private SpriteRenderer _spriteRender;
	/// <summary>
	/// Lazily cached, so GetPoint also works in editor gizmo drawing, where Awake may not have run.
	/// </summary>
	private SpriteRenderer spriteRender { get { return _spriteRender ?? (_spriteRender = GetComponent<SpriteRenderer>()); } }
	[SerializeField] private Difficulty _difficulty;
	public Difficulty Difficulty {
		get { return _difficulty; }
	}
	[SerializeField] private Direction inPoint;
	[SerializeField] private Direction inDirection;
	[SerializeField] private Direction outPoint;
	[SerializeField] private Direction outDirection;

	[SerializeField] private PoliceMovementController policeMovement;

	private EnvironmentPoints environmentPoints;
	private BarrelPoints barrelPoints;

	private EnvironmentHolder environmentHolder;
	private BarrelHolder barrelHolder;

	/// <summary>
	/// Shared by every placed object through SetUpDependency; invoking it makes each one deactivate
	/// and unsubscribe.
	/// </summary>
	private UnityEvent trailDestroyed = new UnityEvent();

	/// <summary>
	/// Holds only the barrels placed by SetBarrelObjects; GetFirstBarrel searches it.
	/// </summary>
	public List<BarrelController> barrelObjs = new List<BarrelController>();

	private void Awake() {
		environmentPoints = GetComponentInChildren<EnvironmentPoints>();
		barrelPoints = GetComponentInChildren<BarrelPoints>();

		policeMovement = GetComponent<PoliceMovementController>();
	}

	void Start() {
		environmentHolder = EnvironmentHolder.Instance;
		barrelHolder = BarrelHolder.Instance;

		SetEnvironmentObjects();
		// Segments whose name starts with "Start" get environment objects but no barrels.
		if (!gameObject.name.StartsWith("Start"))
			SetBarrelObjects();
	}

	/// <summary>
	/// Green marks the entry and yellow the exit: a one-unit line with two 0.5-long heads at ±25°
	/// from the reversed direction. The directions come from GetDirection, which uses world axes
	/// without the segment's rotation.
	/// </summary>
	private void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Vector3 inDir = GetDirection(inDirection);
		Vector3 inPoints = GetPoint(inPoint);
		Vector3 startposition = inPoints + inDir;
		Gizmos.DrawLine(inPoints, startposition);
		Vector3 ang1 = Quaternion.LookRotation(inDir) * Quaternion.Euler(0, 205,0) * new Vector3(0, 0, 1);
		Vector3 ang2 = Quaternion.LookRotation(inDir) * Quaternion.Euler(0,155, 0) * new Vector3(0, 0, 1);
		Gizmos.DrawRay(startposition, ang1 * 0.5f);
		Gizmos.DrawRay(startposition, ang2 * 0.5f);

		Gizmos.color = Color.yellow;
		Vector3 outDir = GetDirection(outDirection);
		Vector3 outPoints = GetPoint(outPoint);
		Vector3 endposition = outPoints - outDir;
		Gizmos.DrawLine(endposition, outPoints);
		ang1 = Quaternion.LookRotation(outDir) * Quaternion.Euler(0, 205, 0) * new Vector3(0, 0, 1);
		ang2 = Quaternion.LookRotation(outDir) * Quaternion.Euler(0, 155, 0) * new Vector3(0, 0, 1);
		Gizmos.DrawRay(outPoints, ang1 * 0.5f);
		Gizmos.DrawRay(outPoints, ang2 * 0.5f);
	}

	/// <summary>
	/// Finds a point on the sprite's edge: an offset built from the sprite bounds' extents is
	/// rotated by the segment's rotation and added to its position. The offset is not scaled by the
	/// transform. Diagonal cases move half an extent sideways. Example: extents (2,1), rotation
	/// z=90, Right gives offset (2,0), rotated to (0,2), so the result is position + (0,2).
	/// </summary>
	private Vector3 GetPoint(Direction direction) {
		Vector3 tempPos = transform.position;
		Vector3 extents = spriteRender.sprite.bounds.extents;
		switch (direction) {
			case Direction.Right:
				Vector3 dRight = tempPos;
				dRight.x += extents.x;
				dRight = Quaternion.Euler(transform.eulerAngles) * (dRight - tempPos);
				return tempPos + dRight;
			case Direction.Left:
				Vector3 dLeft = tempPos;
				dLeft.x -= extents.x;
				dLeft = Quaternion.Euler(transform.eulerAngles) * (dLeft - tempPos);
				return tempPos + dLeft;
			case Direction.Up:
				Vector3 dUp = tempPos;
				dUp.y += extents.y;
				dUp = Quaternion.Euler(transform.eulerAngles) * (dUp - tempPos);
				return tempPos + dUp;
			case Direction.UpRight:
				Vector3 dUpRight = tempPos;
				dUpRight.y += extents.y;
				dUpRight.x += extents.x / 2;
				dUpRight = Quaternion.Euler(transform.eulerAngles) * (dUpRight - tempPos);
				return tempPos + dUpRight;
			case Direction.UpLeft:
				Vector3 dUpLeft = tempPos;
				dUpLeft.y += extents.y;
				dUpLeft.x -= extents.x / 2;
				dUpLeft = Quaternion.Euler(transform.eulerAngles) * (dUpLeft - tempPos);
				return tempPos + dUpLeft;
			case Direction.Down:
				Vector3 dDown = tempPos;
				dDown.y -= extents.y;
				dDown = Quaternion.Euler(transform.eulerAngles) * (dDown - tempPos);
				return tempPos + dDown;
			case Direction.DownRight:
				Vector3 dDownRight = tempPos;
				dDownRight.y -= extents.y;
				dDownRight.x += extents.x / 2;
				dDownRight = Quaternion.Euler(transform.eulerAngles) * (dDownRight - tempPos);
				return tempPos + dDownRight;
			case Direction.DownLeft:
				Vector3 dDownLeft = tempPos;
				dDownLeft.y -= extents.y;
				dDownLeft.x -= extents.x / 2;
				dDownLeft = Quaternion.Euler(transform.eulerAngles) * (dDownLeft - tempPos);
				return tempPos + dDownLeft;
			default: return tempPos;
		}
	}

	/// <summary>
	/// Diagonals collapse to their vertical axis, so UpRight points straight up.
	/// </summary>
	private Vector3 GetDirection(Direction direction) {
		switch (direction) {
			case Direction.Right: return Vector3.right;
			case Direction.Left: return Vector3.left;
			case Direction.Up: return Vector3.up;
			case Direction.Down: return Vector3.down;
			case Direction.UpRight: return Vector3.up;
			case Direction.UpLeft: return Vector3.up;
			case Direction.DownRight: return Vector3.down;
			case Direction.DownLeft: return Vector3.down;
		}
		return Vector3.zero;
	}

	public Vector3 GetCurrentInPoint() {
		return GetPoint(inPoint);
	}

	public Vector3 GetCurrentOutPoint() {
		return GetPoint(outPoint);
	}

	public Vector3 GetCurrentInDirection() {
		return GetDirection(inDirection);
	}

	public Vector3 GetCurrentOutDirection() {
		return GetDirection(outDirection);
	}

	/// <summary>
	/// Maps the exit direction to a z angle in degrees; as in GetDirection, diagonals use their
	/// vertical value.
	/// </summary>
	public float GetCurrentOutDirectionInAngle() {
		switch (outDirection) {
			case Direction.Right: return 270;
			case Direction.Left: return 90;
			case Direction.Up: return 0;
			case Direction.Down: return 180;
			case Direction.UpRight: return 0;
			case Direction.UpLeft: return 0;
			case Direction.DownRight: return 180;
			case Direction.DownLeft: return 180;
		}
		return 0;
	}

	/// <summary>
	/// Rotation must come first, since GetCurrentInPoint depends on the current rotation. Example:
	/// previous segment at z=90 whose exit is Right (270) gives z=360. The offset from the centre
	/// to the entry point is then subtracted from the previous exit point, so the two points
	/// coincide.
	/// </summary>
	public void SetTailAfterAnotherTail(Tail prevTail) {
		float rotaion = prevTail.GetCurrentOutDirectionInAngle() + prevTail.transform.eulerAngles.z;
		transform.eulerAngles = new Vector3(0, 0, rotaion);

		Vector3 inDistance = GetCurrentInPoint() - transform.position;
		transform.position = prevTail.GetCurrentOutPoint() - inDistance;
	}

	private void SetEnvironmentObjects() {
		// Each marker position takes one object from the holder and binds it to this segment's
		// lifetime.
		List<Vector3> points = environmentPoints.GetPointsPositions();
		foreach (Vector3 point in points) {
			EnvironmentObject neededObject = environmentHolder.GetEnvironmentObject();
			neededObject.transform.position = point;
			neededObject.SetUpDependency(trailDestroyed);
		}
	}

	/// <summary>
	/// Releasing dependents here returns them to the holders deactivated instead of leaving them in
	/// the scene.
	/// </summary>
	private void OnDestroy() {
		trailDestroyed.Invoke();
		barrelObjs.Clear();
	}

	/// <summary>
	/// Deactivates every bound object but keeps this segment alive.
	/// </summary>
	public void HideAll() {
		trailDestroyed.Invoke();
	}

	public void SetBarrelObjects() {
		// As many points are requested as there are barrels, and the loop runs over the returned
		// points.
		List<BarrelController> barrelsObjs = barrelHolder.GetBarrelsThatNeedToBeSpawn();
		List<Vector3> points = barrelPoints.GetPointsPositions(barrelsObjs.Count);
		for (int i = 0; i < points.Count; i++) {
			barrelsObjs[i].transform.position = points[i];
			barrelsObjs[i].Spawn();
			barrelObjs.Add(barrelsObjs[i]);
			barrelsObjs[i].SetUpDependency(trailDestroyed);
		}
	}

	/// <summary>
	/// Returns the barrel with the lowest y, or null when none were placed.
	/// </summary>
	public BarrelController GetFirstBarrel(){
		if (barrelObjs.Count == 0) return null;
		if (barrelObjs.Count == 1) return barrelObjs[0];
		BarrelController outBarrel = barrelObjs[0];
		for (int i = 0; i < barrelObjs.Count; i++) {
			if (barrelObjs[i].transform.position.y < outBarrel.transform.position.y) {
				outBarrel = barrelObjs[i];
			}
		}
		return outBarrel;
	}

	public void SpawnShieldSomeWhere() {
		List<Vector3> points = GetComponentInChildren<ShieldPoints>().GetPointsPositions();
		if (points.Count >= 1) {
			ShieldBonus shieldObj = ShitHolder.Instance.GetShieldObject();
			// Sorting by random keys shuffles the markers, so points[0] is a random choice.
			points = points.OrderBy(e => UnityEngine.Random.Range(0, 100)).ToList();
			shieldObj.transform.position = points[0];
			shieldObj.SetUpDependency(trailDestroyed);
		}
	}

	/// <summary>
	/// Places at most amount anchors, one per shuffled marker; it stops early when the markers run
	/// out.
	/// </summary>
	public void SpawnAnchors(int amount) {
		List<Vector3> points = GetComponentInChildren<AnchorPoints>().GetPointsPositions();
		points = points.OrderBy(e => UnityEngine.Random.Range(0, 100)).ToList();
		for (int i = 0; i < amount; i++) {
			if (points.Count <= i) break;
			AnchorBonus anchorObj = ShitHolder.Instance.GetAnchorObject();
			anchorObj.transform.position = points[i];
			anchorObj.SetUpDependency(trailDestroyed);
		}
	}

	public List<Vector3> GetPoliceMovementPoints() {
		return policeMovement.GetPoliceMovementPoints();
	}
	
}
