/*
 * Keeps the shadow at the world offset from playerSprite measured in Awake, following position but
 * not rotation.
 */
using UnityEngine;

public class BoatShadow : MonoBehaviour
{
    [SerializeField] private Transform playerSprite;
	
    private Vector3 startOffset;

    private void Awake()
    {
        startOffset = playerSprite.position - transform.position;
    }

    private void Update()
    {
        transform.position = playerSprite.position - startOffset;
    }
}
