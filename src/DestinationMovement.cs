using UnityEngine;
/// <summary>
/// Patrols between the destinations array points using a Follower. When StopMoving reports arrival,
/// the component optionally attacks, then waits timeAtDest seconds. After that, Update picks the
/// next point, either in order or at random. Move forwards walking animation unless an attack
/// coroutine is running.
/// </summary>
public class DestinationMovement : MonoBehaviour, INPCMovement {

    /// <summary>
    /// Starting at -1 makes the first in-order pick index 0.
    /// </summary>
    int nextPointIndex = -1;
    Follower follower;
    CharacterAnimator animator;

    INPCAttack attacker;

    public Transform[] destinations;

    public float timeAtDest = 1;

    public bool attackAtDest;
    public bool goInOrder;
	private bool waitingToMove;
	private float nextMoveTime;


    public void Move(float x, float y)
    {
        // When attacking at destinations, the walk animation is suppressed while the attacker's
        // coroutine is running.
        if ((!attackAtDest) || (attacker.GetAttackCoroutine() == null))
        {
            animator.Move(x, y);
        }

    }

    public void StopMoving() {
		// The waitingToMove guard stops repeated StopMoving calls during a wait from attacking
		// again or pushing the timer back.
		if (enabled && !waitingToMove)
		{
			if (attackAtDest)
			{
				attacker.Attack();
			}
			waitingToMove = true;
			nextMoveTime = Time.time + timeAtDest;
		}
	}
	
	public void GoToNextPoint()
	{
		if (goInOrder)
        {
            // With 3 destinations, the index runs -1→0→1→2→0.
            nextPointIndex = (nextPointIndex + 1) % destinations.Length;
        }
        else
        {
            // The integer overload excludes the maximum, so indices are 0 to Length-1, and the
            // same point can be chosen twice in a row.
            nextPointIndex = Random.Range(0, destinations.Length);
        }
		
		GoHere(destinations[nextPointIndex], false);
        Debug.Log("Going to point: " + nextPointIndex.ToString());
	}

	private void Start()
	{
		waitingToMove = false;
		// Infinity keeps Update from moving on before the first StopMoving.
		nextMoveTime = Mathf.Infinity;
        follower = GetComponent<Follower>();
        animator = GetComponent<CharacterAnimator>();
        attacker = GetComponent<INPCAttack>();
        if (attacker == null)
        {
            // Without an INPCAttack component, attacking is forced off so Move and StopMoving
            // never touch the missing attacker.
            attackAtDest = false;
        }
	}
	
	private void Update()
	{
		if (waitingToMove && nextMoveTime <= Time.time)
		{
			GoToNextPoint();
			waitingToMove = false;
		}
	}

    /// <summary>
    /// Only the target and willKeepDistance are used. The event name and facing are ignored.
    /// </summary>
    public void GoHere(Transform here, bool willKeepDistance, string eventWhenReachesTarget = "", Facing faceDir = Facing.Neutral)
    {
        follower.ChangeTarget(here, willKeepDistance);
    }
}
