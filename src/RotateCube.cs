using UnityEngine;

public class RotateCube : MonoBehaviour
{
    public int Degree_per_second;
    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        // Scaling by deltaTime keeps speed frame-rate independent: 90 at 0.02 s per frame gives
        // 1.8 degrees.
        transform.Rotate(Vector3.up, Degree_per_second * Time.deltaTime);
    }
}
