/*
 * Steers this body along paths to a target Transform. A coroutine asks the Seeker for a new path
 * from the current position to the target every 1/updateRate seconds. OnPathComplete either adopts
 * the result or, when the target is already close enough, clears the path and halts. FixedUpdate
 * then follows the path's waypoints each physics step, moving a Rigidbody2D or handing the
 * direction to a PlayerController, and reports motion to an INPCMovement for animation.
 */
using System.Collections;
using Pathfinding;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Seeker))]
public class Follower : MonoBehaviour
{
    public Transform target;
    public float speed = 500f;
    /// <summary>
    /// Paths requested per second; Start clamps it to at least 0.1, so repaths are at most ten
    /// seconds apart, and a rate of 2 repaths every 0.5 s.
    /// </summary>
    public float updateRate = 1f;

    private Seeker seeker;
    private Rigidbody2D rb;

    public Path path;
    public float nextWayPointDistance = 1f;
    [HideInInspector]
    public bool pathIsEnded;
    private int currentWaypoint;

    /// <summary>
    /// When true the follower halts 3 units from the target; when false it halts at
    /// nextWayPointDistance.
    /// </summary>
    public bool keepDistance = true;
    private bool isStopped = true;

    private INPCMovement npc;
    private PlayerController pc;

    public GameObject player;
    public bool avoidingPlayer = false;

    // Start is called before the first frame update
    void Start()
    {
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();
        npc = GetComponent<INPCMovement>();
        pc = GetComponent<PlayerController>();

        if (updateRate < 0.1f) { updateRate = 0.1f; }
        if (target == null)
        {
            pathIsEnded = true;
        }
        else
        {
            pathIsEnded = false;
        }

        StartCoroutine(UpdatePath());
    }

    private IEnumerator UpdatePath()
    {
        while (true)
        {
            // With no target nothing is requested, and this wait plus the one below delays the
            // next check by two intervals.
            if (target == null) { yield return new WaitForSeconds(1f / updateRate);  }
            else
            {
                seeker.StartPath(transform.position, target.position, OnPathComplete);
            }

            yield return new WaitForSeconds(1f / updateRate);
        }
    }

    public void ChangeTarget(Transform newTarget, bool willKeepDistance)
    {
        target = newTarget;
        keepDistance = willKeepDistance;
        pathIsEnded = false;
        isStopped = false;
    }

    // Keeps the current keepDistance setting
    public void ChangeTarget(Transform newTarget)
    {
        ChangeTarget(newTarget, keepDistance);
    }

    private void OnPathComplete(Path p)
    {
        // Adopts the path only if it is valid and the follower is still outside its stop distance:
        // 3 units with keepDistance, otherwise nextWayPointDistance. With keepDistance and the
        // target 2.5 units away, the last branch runs and stops all movement.
        if (!p.error && ((keepDistance && Vector3.Distance(target.position, transform.position) > 3f) 
            || (!keepDistance && (Vector3.Distance(target.position, transform.position) > nextWayPointDistance))))
        {
            path = p;
            // Index 0 is the path's start at the follower's own position, so steering begins from
            // the next point.
            currentWaypoint = 1;
            pathIsEnded = false;
        }
        else if(p.error)
        {
            Debug.Log("Error finding path: " + p.error);
            pathIsEnded = true;
        }
        else
        {
            pathIsEnded = true;
            
            if (npc != null)
            {
                npc.StopMoving();
                rb.velocity = new Vector2(0, 0);
            }
            if (pc != null)
            {
                pc.UpdateAIMovement(new Vector2(0, 0));
            }
            path = null;
            pathIsEnded = true;
            isStopped = true;
            
        }
    }

    private void FixedUpdate()
    {
        if (target == null || path == null)
        {
            return;
        }

        if (currentWaypoint >= path.vectorPath.Count)
        {
            pathIsEnded = true;
            return;
        }
        else
        {
            pathIsEnded = false;
        }

        // Unit vector toward the current waypoint; it may be replaced below when avoiding the
        // player.
        Vector2 direction = (Vector2)(path.vectorPath[currentWaypoint] - transform.position).normalized;

        if (keepDistance && Vector3.Distance(target.position, transform.position) < 3f)
        {
            if (npc != null)
            {
                npc.StopMoving();
                rb.velocity = new Vector2(0, 0);
            }
            if (pc != null)
            {
                pc.UpdateAIMovement(new Vector2(0, 0));
            }
            Debug.Log("Reached target");
            return;
        }
        else if (Vector3.Distance(target.position, transform.position) <= nextWayPointDistance)
        {
            if (pc != null)
            {
                pc.UpdateAIMovement(new Vector2(0, 0));
            }
            else
            {
                if (npc != null)
                {
                    npc.StopMoving();
                    rb.velocity = new Vector2(0, 0);
                }
            }
            
            return;
        }
        else
        {
            if (pc == null)
            {
                // Within 2 units of the player, the direction is replaced by one pointing straight
                // away from the player.
                if (avoidingPlayer && Vector3.Distance(this.gameObject.transform.position, player.transform.position) < 2f)
                {

                    direction = (Vector2)(this.gameObject.transform.position - player.transform.position).normalized;

                }

                if (rb.isKinematic)
                {
                    
                    // Kinematic bodies move a fixed step per physics tick: speed 500 with a 0.02 s
                    // step moves 10 units.
                    rb.MovePosition(rb.position + (direction * Time.fixedDeltaTime * speed));
                    
                    
                 
                }
                else
                {
                    // Dynamic bodies get the same vector as a force, so their actual speed also
                    // depends on mass and drag.
                    rb.AddForce(direction * Time.fixedDeltaTime * speed);
                }
            }
            else
            {
                pc.UpdateAIMovement(direction);
            }
        }

        if (npc != null)
        {
            // Only reached while still moving, because the stop branches return earlier, so the
            // NPC's animation gets the direction every moving step.
            npc.Move(direction.x, direction.y);
        }

        // The waypoint advances once the follower is within nextWayPointDistance of it; after the
        // last one, the count check above marks the path ended.
        if (Vector3.Distance(transform.position, path.vectorPath[currentWaypoint]) < nextWayPointDistance)
        {
            currentWaypoint++;
        }
    }

    public void setKeepDistance(bool val)
    {
        keepDistance = val;
    }

    public bool isMoving()
    {
        // Counts as moving above 0.13 units per second; Patchie combines this with pathIsEnded to
        // detect arrival.
        return Mathf.Abs(rb.velocity.magnitude) > 0.13f;
    }
}
