/*
 * Makes one inactive child instance of each cloud prefab in Awake, creating a fixed pool. It then
 * loops forever on a random interval, each time picking an inactive cloud at random and sending it
 * across the controller's position.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CloudController : MonoBehaviour {

	[SerializeField]
	private float minSpawnTime, maxSpawnTime;

	[SerializeField]
	private float minSpeed, maxSpeed;

	[SerializeField]
	private float yStartPosition, xMinPosition, xMaxPosition;

	[SerializeField]
	private List<Cloud> cloudsPrefabs = new List<Cloud> ();

	private List<Cloud> spawnedClouds = new List<Cloud>();

	private void Awake ()
	{
		// spawn all clouds
		foreach (Cloud c in cloudsPrefabs)
		{
			Cloud spawnCloud = Instantiate (c);
			spawnCloud.transform.SetParent (transform);
			spawnCloud.gameObject.SetActive (false);
			spawnedClouds.Add (spawnCloud);
		}
	}

	private void Start ()
	{
		StartCoroutine (SpawnCoroutine ());
	}

	private IEnumerator SpawnCoroutine ()
	{
		while (true)
		{
			SpawnCloud ();
			yield return new WaitForSeconds (Random.Range (minSpawnTime, maxSpawnTime));
		}
	}

	private void SpawnCloud ()
	{
		Cloud cloudToSpawn = null;

		// Sorting by random keys shuffles the pool, so a different free cloud can be chosen each
		// time.
		spawnedClouds = spawnedClouds.OrderBy (c => Random.Range (0, 100)).ToList ();
		// search for available cloud
		foreach (Cloud c in spawnedClouds)
		{
			// found available cloud
			if (!c.gameObject.activeInHierarchy)
			{
				// select it
				cloudToSpawn = c;
				break; // end searching
			}
		}
		// cloud available
		if (cloudToSpawn != null)
		{			
			Vector2 spawnPos = new Vector2 (Random.Range (xMinPosition, xMaxPosition), yStartPosition);

			cloudToSpawn.gameObject.SetActive (true);
			// The start and end points mirror each other through the controller's position. An
			// offset of (3, 5) runs the cloud from (+3, +5) to (−3, −5) relative to the
			// controller.
			cloudToSpawn.StartAnimation (transform.position + new Vector3 (spawnPos.x, spawnPos.y), transform.position - new Vector3 (spawnPos.x, spawnPos.y), Random.Range (minSpeed, maxSpeed));
		}
	}
}
