/*
 * A tutorial hand that bobs vertically around its starting position. It plays a particle effect
 * whenever it reaches local y 0 or below. On Hide it fades out over about half a second.
 */
using System.Collections;
using UnityEngine;

public class TutorialBarrelHandController : MonoBehaviour
{
    [SerializeField]
    private float amplitude = 0.5f;
    [SerializeField]
    private float frequency = 1f;
    [SerializeField]
    private ParticleSystem system;
    [SerializeField]
    private SpriteRenderer hand;

    Vector2 _centre;
    Vector3 tempPos;

    void Start()
    {
        _centre = hand.transform.localPosition;
    }

    void Update()
    {
        // _centre is a Vector2, so the hand's local z becomes 0.
        tempPos = _centre;
        // The period is 2 / frequency seconds; with the defaults the hand moves 0.5 above and
        // below the centre once every 2 seconds.
        tempPos.y += Mathf.Sin(Time.fixedTime * Mathf.PI * frequency) * amplitude;

        hand.transform.localPosition = tempPos;
        if (hand.transform.localPosition.y <= 0f && !system.isPlaying)
        {
            system.Play();
        }
    }

    public void Show(Vector3 pos)
    {
        // A fade still running from Hide would hide the hand again.
        StopAllCoroutines();
        Color color = hand.color;
        color.a = 1f;
        hand.color = color;

        gameObject.SetActive(true);

        // After Hide has detached it, localPosition is relative to the scene root.
        transform.localPosition = pos;
    }

    public void Hide()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Detaching keeps the world position, so the fade no longer follows the former parent.
        transform.parent = null;
        StopAllCoroutines();
        system.Stop();
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        float progress = 0f;

        while (progress < 1f)
        {
            // Progress advances at double speed, so alpha reaches 0 after about 0.5 seconds.
            progress += Time.deltaTime * 2f;
            Color color = hand.color;
            color.a = 1f - progress;
            hand.color = color;
            yield return null;
        }  
    
        gameObject.SetActive(false);
    }
}
