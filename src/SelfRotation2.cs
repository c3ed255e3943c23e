/*
 * Turns the object by angle degrees in discrete steps once per Interval seconds, checked in
 * FixedUpdate.
 */
using UnityEngine;

public class SelfRotation2 : MonoBehaviour
{
    private float mTime;
    public float angle;
    public float Interval;
    void FixedUpdate()
    {
        // mTime starts at 0, so the first step comes once Interval seconds of game time have
        // passed.
        if (Time.time - mTime > Interval)
        {
            mTime = Time.time;
            gameObject.transform.Rotate(Vector3.forward, angle);
        }
    }
}
