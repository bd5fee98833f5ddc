/*
 * Drives a pursuit boat through a queue of world points toward the current player. InitMovePoints
 * places the boat on the first point, queues all the points and holds back the trail so the jump
 * draws no streak. In the police game state, each frame sets the siren volume from the distance to
 * the player. While the boat is at least 1 unit from the player, it moves along ship.up, steers
 * toward the head of the queue and drops each point it reaches. Inside distanceToLerp it loses
 * speed and tilts its visuals. OnEndMove is raised on every frame the end condition holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CustomTools.Extensions.Core.Action;
using UnityEngine;

public class PoliceBoatController : MonoBehaviour
{
    [SerializeField] private float speed = 10.0f;
    [SerializeField] private ParticleSystem boatBubblesParticleSystem;
    [SerializeField] private Transform shipRot;
    [SerializeField] private Transform ship;
    [SerializeField] private Transform shipBulk;
    [SerializeField] private Transform shipShadow;
    [SerializeField] private float distanceToLerp = 5f;
    [SerializeField] private float rotSpeed = 7f;
    [SerializeField] private float stopingSpeed = 5f;
    [SerializeField] private TrailRenderer trailRenderer;

    public event Action OnEndMove;

    private float currentSpeed;
    private float rotationPower;

    private Vector3 nearestPos = Vector3.zero;
    private List<Vector3> targetPositions = new List<Vector3>();

    private void Awake()
    {
        trailRenderer.enabled = false;
        trailRenderer.time = 0;
    }

    public void InitMovePoints(List<Vector3> positions)
    {
        currentSpeed = speed;
        // This steering rate is fixed in code rather than set in the inspector.
        rotationPower = 22f;
        // positions must hold at least one point.
        transform.position = positions[0];
        // Clears the trail's length, waits 0.1 s, then restores a 0.5 s trail and turns it on.
        StartCoroutine(ReswitchTrailAfterOneFrame());
        foreach (Vector3 pos in positions)
        {
            // Points are appended, so a second call queues them after any points left from the
            // first.
            targetPositions.Add(pos);
        }
    }

    IEnumerator ReswitchTrailAfterOneFrame()
    {
        float time = 0.5f;
        trailRenderer.time = 0;
        yield return new WaitForSeconds(0.1f);
        trailRenderer.time = time;
        trailRenderer.enabled = true;
    }

    void Update()
    {
        if (GameController.Instance.CurrentGameStatus == GameStatus.Police)
        {
            // The volume falls off with the inverse of distance: at 4 units it is 2/4 = 0.5, at 8
            // units 0.25.
            SoundController.Instance.PlayPoliceSound(2 / Vector3.Distance(GameController.Instance.CurrentPlayer.transform.position, transform.position));
        }
        
        if (Vector3.Distance(GameController.Instance.CurrentPlayer.transform.position, transform.position) >= 1f)
        {
            // The boat always moves along its facing. It reaches the target only through the
            // turning applied below.
            transform.position = transform.position + ship.up.normalized * currentSpeed * Time.deltaTime;
            Vector3 forward = (targetPositions[0] - ship.position);
            // Blends the facing toward the raw offset to the target, by a factor of Time.deltaTime
            // * 22, for example about 0.35 per frame at 60 fps.
            ship.up = Vector3.Lerp(ship.up, forward, Time.deltaTime * rotationPower);

            // Bulk and shadow copy the ship's rotation so the layers stay aligned.
            shipBulk.localEulerAngles = ship.localEulerAngles;
            shipShadow.localEulerAngles = ship.localEulerAngles;

            // Runs while the boat is more than 1 unit from the player, and the line above reads
            // the head of the queue, so the queue has to keep a point until then.
            if (Vector3.Distance(transform.position, targetPositions[0]) <= 0.75f)
            {
                targetPositions.RemoveAt(0);
            }
        }


        // Nothing latches here, so the particles are stopped and the event is raised again on each
        // frame this holds.
        if (Vector3.Distance(GameController.Instance.CurrentPlayer.transform.position, transform.position) <= 2f
            || Mathf.RoundToInt(currentSpeed) <= 0)
        {
            boatBubblesParticleSystem.Stop();
            OnEndMove.SafeInvoke();
        }


        if (Vector3.Distance(GameController.Instance.CurrentPlayer.transform.position, transform.position) <=
            distanceToLerp)
        {
            // Each frame speed moves stopingSpeed * deltaTime of the way to zero, about 8% at 60
            // fps. Once it drops below 0.5 it rounds to zero and the end condition above is met.
            currentSpeed = Mathf.Lerp(currentSpeed, 0, Time.deltaTime * stopingSpeed);

            // Tilts the first child of the ship, the bulk and the shadow toward 50 degrees on z at
            // rate rotSpeed.
            ship.GetChild(0).localEulerAngles = Vector3.Lerp(ship.GetChild(0).localEulerAngles,
                new Vector3(ship.GetChild(0).localEulerAngles.x, ship.GetChild(0).localEulerAngles.y, 50), rotSpeed * Time.deltaTime);

            shipBulk.GetChild(0).localEulerAngles = Vector3.Lerp(shipBulk.GetChild(0).localEulerAngles,
                new Vector3(shipBulk.GetChild(0).localEulerAngles.x, shipBulk.GetChild(0).localEulerAngles.y, 50), rotSpeed * Time.deltaTime);

            shipShadow.GetChild(0).localEulerAngles = Vector3.Lerp(shipShadow.GetChild(0).localEulerAngles,
                new Vector3(shipShadow.GetChild(0).localEulerAngles.x, shipShadow.GetChild(0).localEulerAngles.y, 50), rotSpeed * Time.deltaTime);
        }
    }
}
