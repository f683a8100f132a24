/*
 * Drives Patchie's animation and scripted walks on top of a Follower. The Follower calls Move and
 * StopMoving through INPCMovement. GoHere sets the Follower's target and stores an event name,
 * which Update relays once Patchie has stopped at the end of the path. During the minigame a
 * coroutine keeps retargeting Patchie at surfSpeed to the minigame point on Luna's side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Patchie : MonoBehaviour, INPCMovement
{
    /// <summary>
    /// Taken from the Follower's player reference in Start.
    /// </summary>
    private Transform luna;
    private Follower patchieFollow;
    /// <summary>
    /// Event name to relay on arrival; empty means none is pending.
    /// </summary>
    private string eventToTrigger;
    private CharacterAnimator animator;
    public Transform rightMinigamePoint;
    public Transform leftMinigamePoint;
    public float surfSpeed;
    private float walkSpeed;
    public float checkLunaTime;
    private Coroutine blockLunaMethod;
    public bool isSurfing;

    // Start is called before the first frame update
    void Start()
    {
        patchieFollow = this.gameObject.GetComponent<Follower>();


        if (patchieFollow == null)
        {
            Debug.LogWarning("No follow script attached to Clint");
        }

        luna = patchieFollow.player.transform;
        blockLunaMethod = null;
        animator = this.GetComponent<CharacterAnimator>();

        if (animator == null)
        {
            Debug.LogWarning("No animator attached to Patchie");
        }

        isSurfing = false;
        eventToTrigger = "";
    }

    void Update()
    {
        // The event is relayed once and then cleared, so it fires only on the first frame Patchie
        // is both stopped and at the path's end.
        if (patchieFollow.enabled && !(patchieFollow.isMoving()) && patchieFollow.pathIsEnded && eventToTrigger.Length > 0)
        {
            StorypointMessenger.Messenger.RelayMessage(eventToTrigger);
            eventToTrigger = "";
        }
    }

    public void Move(float x, float y)
    {
        if (animator != null)
        {
            // isSurfing is set by the water trigger and picks which movement animation plays.
            if (!isSurfing)
            {
                animator.ChangeMovementAnim("StartWalking", false);
            }
            else
            {
                animator.ChangeMovementAnim("StartSurfing", false);
            }
            animator.Move(x, y, true);
        }
    }

    public void GoHere(Transform here, bool willKeepDistance, string eventWhenReachesTarget = "", Facing faceDir = Facing.Neutral)
    {
        patchieFollow.ChangeTarget(here, willKeepDistance);
        eventToTrigger = eventWhenReachesTarget;
        animator.SetFaceDirection(faceDir);
    }

    public void StartMinigame()
    {
        //speed up Patchie to above Luna
        walkSpeed = patchieFollow.speed;
        patchieFollow.speed = surfSpeed;
        //set target to near patchie check periodically
        blockLunaMethod = StartCoroutine(BlockLuna());
    }

    public void EndMinigame()
    {
        print("Patchie is done with the minigame");
        patchieFollow.speed = walkSpeed;
        if (blockLunaMethod != null)
        {
            StopCoroutine(blockLunaMethod);
            blockLunaMethod = null;
        }
    }

    private IEnumerator BlockLuna()
    {
        while (true)
        {
            // If Luna is left of Patchie, Patchie heads for the left point, otherwise the right
            // one, without keeping distance; each call also clears any pending event and resets
            // facing to Neutral.
            if (luna.position.x < transform.position.x)
            {
                GoHere(leftMinigamePoint, false);
            }
            else
            {
                GoHere(rightMinigamePoint, false);
            }

            yield return new WaitForSeconds(checkLunaTime);
        }
    }

    public void StopMoving()
    {
        if (animator != null)
        {
            animator.StopMoving();
        }
    }
}
