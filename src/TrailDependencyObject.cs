/*
 * Base for pooled objects tied to a segment's event: binding moves the listener to the new event,
 * and when it fires the object unsubscribes and deactivates.
 */
using UnityEngine;
using UnityEngine.Events;

public class TrailDependencyObject : MonoBehaviour {

	protected UnityEvent prevEvent; 

	public void SetUpDependency(UnityEvent trailEvent) {
		if(prevEvent != null)
			prevEvent.RemoveListener(OnTrailDestroyed);
		trailEvent.AddListener(OnTrailDestroyed);
		prevEvent = trailEvent;
	}

	protected virtual void OnTrailDestroyed() {
		prevEvent.RemoveListener(OnTrailDestroyed);
		gameObject.SetActive(false);
	}

}
