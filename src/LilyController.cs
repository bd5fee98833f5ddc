/*
 * Bobs an object up and down forever. After a random start delay below one second, a coroutine
 * moves it length units up in local space and back. Each leg takes about 1/speed seconds while the
 * scale changes between startScale and endScale.
 */
using UnityEngine;
using System.Collections;

public class LilyController : MonoBehaviour {

    [SerializeField] private Vector3 startScale;
    [SerializeField] private Vector3 endScale;

    [SerializeField] private float length = 1f;
    [SerializeField] private float speed = 1f;

    float startDelay;

    Vector3 endPos;
    Vector3 startPos;

    void Start() {
        startPos = transform.localPosition;
        endPos = transform.localPosition;

        endPos.y += length;
        // Each instance draws its own delay, so several lilies do not move in step.
        startDelay = Random.Range(0f, 1f);

        StartCoroutine(LerpUp());
    }

    IEnumerator LerpUp() {
        yield return new WaitForSeconds(startDelay);

        float progress = 0f;

        while(true) {
            progress = 0f;
            while(progress <= 1f) {
                // The two branches meet at the midpoint at progress 0.5, so within each leg the
                // scale goes from endScale halfway toward startScale and back. At progress 0.25 it
                // is three quarters endScale and one quarter startScale.
                if(progress > 0.5f) {
                    transform.localScale = Vector3.Lerp(startScale, endScale, progress);
                } else {
                    transform.localScale = Vector3.Lerp(endScale, startScale, progress);
                }

                transform.localPosition = Vector3.Lerp(startPos, endPos, progress);
                progress += Time.deltaTime * speed;
                yield return null;
            }

            transform.localScale = endScale;

            progress = 0f;
            while(progress <= 1f) {
                if(progress > 0.5f) {
                    transform.localScale = Vector3.Lerp(startScale, endScale, progress);
                } else {
                    transform.localScale = Vector3.Lerp(endScale, startScale, progress);
                }

                transform.localPosition = Vector3.Lerp(endPos, startPos, progress);
                progress += Time.deltaTime * speed;
                yield return null;
            }

            transform.localScale = startScale;
        }
    }
}
