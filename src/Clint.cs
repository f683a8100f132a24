using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Companion who follows the hero, runs to a safe point while enemies exist, attacks on input and
/// raises story events on arrival.
/// </summary>
[RequireComponent(typeof(Animator))]
public class Clint : MonoBehaviour, INPCMovement
{

    List<Transform> bees = new List<Transform>();
    public float updateRate = 1;
    bool beesAttacking;
    Transform returnTarget; //if bees are attacking, we'll go to the safe point instead, and only move back 
    Follower clintFollow;
    public Transform safePoint;
    Rigidbody2D rb;
    public LocateCreatureBubbleController helpDialogue;
    public GameObject clintMusic;
    string eventToTrigger;
    AllyAttacker allyAttacker;
    CharacterAnimator animator;
    public PlayerFighter luna;

    // Start is called before the first frame update
    void Start()
    {
        beesAttacking = false;
        returnTarget = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        if (returnTarget == null)
        {
            Debug.LogError("Error: Luna not in scene");
        }

        clintFollow = gameObject.GetComponent<Follower>();
        if (clintFollow == null)
        {
            Debug.LogWarning("No follow script attached to Clint");
        }
        allyAttacker = gameObject.GetComponent<AllyAttacker>();
        if (allyAttacker == null)
        {
            Debug.LogWarning("No attacker script attached to Clint");
        }

        animator = gameObject.GetComponent<CharacterAnimator>();

        // Keeps the enemy rescan to at most ten times a second, since the wait is 1 / updateRate.
        if (updateRate < 0.1f)
        {
            updateRate = 0.1f;
        }


        rb = gameObject.GetComponent<Rigidbody2D>();

        eventToTrigger = "";

        StartCoroutine(CheckForBees());
    }

    private void OnBecameVisible()
    {
        //make the matter that needs reached visible and can be collected
        helpDialogue.SetCreatureIsOnScreen(true);

        // The bee attack only starts until world 1 is completed, and it fires each time Clint
        // comes on screen.
        if (PlayerPrefs.GetInt("HasCompletedWorld1") != 1)
        {
            //start the bee attack
            StorypointMessenger.Messenger.RelayMessage("ClintBeeAttack");

            //enable Clint movement
            clintFollow.enabled = true;
        }
    }

    private void OnBecameInvisible()
    {
        helpDialogue.SetCreatureIsOnScreen(false);
    }

    IEnumerator CheckForBees()
    {
        while (true)
        {
            // All Enemy-tagged objects count as bees; destroyed ones become null until the next
            // scan.
            GameObject[] beeGameObjects = GameObject.FindGameObjectsWithTag("Enemy");
            bees.Clear();
            foreach (GameObject bee in beeGameObjects)
            {
                bees.Add(bee.transform);
            }
            yield return new WaitForSeconds(1 / updateRate);
        }
    }

    public void GetScared()
    {
        // The guard keeps Update, which runs every frame while any bee exists, from re-targeting
        // the safe point each frame.
        if (!beesAttacking)
        {
            beesAttacking = true;
            if (safePoint == null)
            {
                Debug.LogError("No safe point to run to!");
            }

            clintFollow.setKeepDistance(false);
            clintFollow.ChangeTarget(safePoint);
        }
    }

    public void NotAfraidAnymore()
    {
        beesAttacking = false;

        // Goes back to returnTarget, which is the player unless SetTarget changed it.
        clintFollow.ChangeTarget(returnTarget, true);
        clintFollow.setKeepDistance(true);
    }

    public void stickHit(Rewired.InputActionEventData data)
    {
        // Clint only attacks when the hero has something equipped to throw.
        if (!luna.GetEquippedThrowItem().Equals("nothing"))
        {
            allyAttacker.AttackOnce();
        }
    }

    public void dance()
    {
    }

    //function for moving clint to a certain point
    public void GoHere(Transform here, bool willKeepDistance, string eventWhenReachesTarget = "", Facing faceDir = Facing.Neutral)
    {
        clintFollow.setKeepDistance(false);
        clintFollow.ChangeTarget(here, willKeepDistance);

        // An empty event name keeps any event already waiting.
        if (eventWhenReachesTarget.Length > 0)
        {
            eventToTrigger = eventWhenReachesTarget;
        }

        animator.SetFaceDirection(faceDir);
    }


    // Update is called once per frame
    void Update()
    {
        //if there are bees, run to the safe point
        if (clintFollow.target != null)
        {
            foreach (Transform bee in bees)
            {
                if (bee != null)
                {
                    GetScared();
                    return;
                }
            }
        }


        // This is reached only with no live bees, so the fear ends as soon as they are gone.
        if (beesAttacking)
        {
            NotAfraidAnymore();
        }

        //If Clint has a goToMethod set and he's reached his goal, message storymanager that he needs to reach this event (this may only work when he's done following)
        if (clintFollow.enabled && !clintFollow.isMoving() && clintFollow.pathIsEnded && eventToTrigger.Length > 0)
        {
            StorypointMessenger.Messenger.RelayMessage(eventToTrigger);
            eventToTrigger = "";
        }
    }


    //not used
    public void GetHit(float currentHealth, float maxHealth)
    {
    }

    public void SetTarget(Transform newTarget)
    {
        returnTarget = newTarget;
    }

    public void Move(float x, float y)
    {
        animator.Move(x, y);
    }

    public void StopMoving()
    {
        animator.StopMoving();
    }
}
