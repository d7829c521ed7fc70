/*
 * Moves the object along a list of waypoints at a per-waypoint speed, starting at the last
 * waypoint and heading to the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class simpleWaypointMovement : MonoBehaviour
{
    [SerializeField] private List<Transform> waypoints;
    [SerializeField] private List<float> speeds;
    [SerializeField] private bool loop;
    int currentWaypoint = 0;

    // Start is called before the first frame update
    void Start()
    {
        transform.position = waypoints[waypoints.Count-1].position;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 dir = (waypoints[currentWaypoint].position) - transform.position;
        transform.LookAt(waypoints[currentWaypoint]);
        transform.position += transform.forward * speeds[currentWaypoint] * Time.deltaTime;
        // Pitch is reset to zero so the object stays level; only the yaw and roll from LookAt
        // remain.
        transform.rotation =Quaternion.Euler(0.0f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);

        // The arrival threshold equals the speed value: with speed 5, the object snaps to the
        // waypoint once it is within 5 units. speeds needs an entry for every waypoint index.
        if ((transform.position - waypoints[currentWaypoint].position).magnitude < speeds[currentWaypoint])
        {
            transform.position = waypoints[currentWaypoint].position;
            currentWaypoint = (currentWaypoint + 1) % (waypoints.Count);
            // With 4 waypoints, reaching index 2 sets the target to 3 and the object jumps
            // straight there. On the next frame it is at distance 0 and moves on to index 0.
            if (currentWaypoint == waypoints.Count-1)
            {
                transform.position = waypoints[waypoints.Count - 1].position;
            }
        }
    }
}
