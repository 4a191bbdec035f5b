/*
 * Moves this object around the followed transform on a horizontal circle at a fixed height, adds
 * fresh random jitter each frame, and stores the last awakened instance in a static field.
 */
using UnityEngine;

public class FlockPositioner : MonoBehaviour {

    public static FlockPositioner thisobj;
    public Transform follow;
    public float circleRadius;
    public float circleSpeed;
    public float randomPos;
    public float height;

    float circleAngle = 0f;

    void Awake()
    {
        thisobj = this;
    }
	
	void Update () {
        circleAngle += circleSpeed * Time.deltaTime;
        // At angle 0 the offset is (0, height, circleRadius). The jitter is resampled every frame
        // rather than accumulated, so each axis stays within plus or minus randomPos.
        transform.position = follow.transform.position +
                             new Vector3(Mathf.Sin(circleAngle) * circleRadius, height, Mathf.Cos(circleAngle) * circleRadius) +
                             new Vector3(Random.Range(-randomPos, randomPos), Random.Range(-randomPos, randomPos), Random.Range(-randomPos, randomPos));
	}
}
