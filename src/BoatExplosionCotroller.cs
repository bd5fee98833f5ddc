/*
 * Each frame sets this object's local rotation to the negated local Euler angles of the
 * PlayerController on it or a parent.
 */
using UnityEngine;

public class BoatExplosionCotroller : MonoBehaviour
{
    private PlayerController playerController;
	
    private void Awake ()
    {
        playerController = GetComponentInParent<PlayerController>();
    }
	
    private void Update () {
        transform.localEulerAngles = -playerController.transform.localEulerAngles;
    }
}
