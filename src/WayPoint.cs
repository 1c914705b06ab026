/*
 * Moves a CharacterController through the waypoint array, pausing pauseDuration seconds at each
 * point, until deathState is set. Update calls patrol while waypoints remain. After the last one,
 * loop wraps back to the first; otherwise the object stops. patrol turns smoothly toward the
 * current waypoint at body height and moves at patrolSpeed, and OnDrawGizmos draws the path in the
 * editor.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour
{
    public Transform[] waypoint;
    public float pauseDuration ;
    private float curTime;
    /// <summary>
    /// Index of the waypoint being approached; it reaching waypoint.Length means the route is
    /// finished.
    /// </summary>
    private int currentWaypoint ;
    public float patrolSpeed = 3;//Default speed.changed in Unity
    public bool loop = true;
    public float dampingLook = 6.0f;//Damping for rotation
    CharacterController character;
    public bool deathState;
    GameObject blood;
    // Use this for initialization
    void Start()
    {
        character = GetComponent<CharacterController>();
        gameObject.GetComponent<Animation>()["Run"].speed = 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        if(!deathState)
        {
            if (currentWaypoint < waypoint.Length)
            {
                patrol();//Patrol
            }//Chk for loop
            else if (loop)
            {
                currentWaypoint = 0;
            }
        }

    }

    void patrol()//Patrol Function
    {

        Vector3 targetPos = waypoint[currentWaypoint].position;
        // The target is flattened to the object's own height so a waypoint placed higher or lower
        // can still count as reached.
        targetPos.y = transform.position.y;
        Vector3 difference = targetPos - transform.position;



        if (difference.magnitude < 0.5f)//Waypoint Reached
        {
            // A curTime of 0 means the wait has not started; for example, with pauseDuration 2 and
            // arrival at 10 s, the move to the next waypoint happens at 12 s.
            if (curTime == 0)
                curTime = Time.time;
            //Pause at Waypoint
            if (Time.time - curTime >= pauseDuration)
            {
                currentWaypoint++;//Move to next Waypoint
                curTime = 0;
            }
        }
        else
        {
            Quaternion rotation = Quaternion.LookRotation(targetPos - transform.position);
            // At 60 fps with dampingLook 6, each frame turns about a tenth of the remaining angle.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * dampingLook);
            if (!character.isGrounded)
            {
                // Pulls the move toward the ground while airborne.
                difference.y -= 20 * Time.deltaTime;//Gravity
            }
            // Normalizing keeps the speed constant at any distance; the gravity offset tilts this
            // direction downward while airborne.
            character.Move(difference.normalized * patrolSpeed * Time.deltaTime);

        }

    }
    void OnDrawGizmos()//Debug Purpose
    {
        Gizmos.color = Color.red;
        // Only consecutive waypoints are joined, so no segment is drawn from the last point back
        // to the first, even when looping.
        for (int i = 0; i < waypoint.Length; i++)
        {
            Vector3 position = waypoint[i].position;
            if (i > 0)
            {
                Vector3 previous = waypoint[i - 1].position;
                Gizmos.DrawLine(previous, position);
            }
        }
    }


}
