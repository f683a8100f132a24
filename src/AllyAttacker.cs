using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets an ally hit a target in line of sight, moving toward it and retrying until one hit lands.
/// </summary>
public class AllyAttacker : MonoBehaviour
{
    public string attackName;
    public float attackRange = 1;
    public int attackDamage = 1;
    public float timeBetweenAttacks = 1;
    public Transform allyPosition;

    CharacterAnimator animator;
    Follower follower;
    GameObject target;
    bool currentlyAttacking; //so that we don't make multiple attack calls

    // Start is called before the first frame update
    void Start()
    {
        animator = gameObject.GetComponent<CharacterAnimator>();
        if (animator == null)
        {
            Debug.LogWarning("No animator attached to " + gameObject.name);
        }
        follower = gameObject.GetComponent<Follower>();
        if (follower == null)
        {
            Debug.LogWarning("No follower script attached to " + gameObject.name);
        }

        if (allyPosition == null)
        {
            allyPosition = gameObject.transform;
        }

        currentlyAttacking = false;
    }

    public void SetTarget(GameObject newTarget)
    {
        target = newTarget;
    }

    public bool AttackOnce()
    {
        if (target == null)
        {
            Debug.Log("No target set for ally to attack.");
            return false;
        }


        //create a raycast to the target, make sure it's not colliding with anything

        //get the direction to the target
        LayerMask mask = ~LayerMask.GetMask("Ignore Raycast", "Player");
        Vector2 direction = (target.transform.position - allyPosition.position).normalized;
        //cast a ray towards the target
        RaycastHit2D hit = Physics2D.Raycast(allyPosition.position, direction, attackRange, mask);
        if (hit)
        {
            print("hit object: " + hit.transform.gameObject.name);
        }
        // A hit on the target's direct child also counts, for targets whose collider sits on a
        // child.
        if (hit && (hit.transform.gameObject == target || (hit.transform.parent != null && hit.transform.parent.gameObject == target)))
        {
            //if yes, play attack animation with that direction
            animator.FaceDirection(direction.x, direction.y);
            animator.Attack();

            //deal damage to the target
            IHealthController targetHealth = target.GetComponent<IHealthController>();
            if (targetHealth != null)
            {
                targetHealth.adjustHealth(-attackDamage);
            }
            //if the health controller is on the parent gameobject the above query will not work, so we should check the parent gameobject
            IHealthController parentHealth = target.transform.parent != null ? target.transform.parent.gameObject.GetComponent<IHealthController>() : null;
            if (parentHealth != null)
            {
                parentHealth.adjustHealth(-attackDamage);
            }

            //get the AI State controller, hit it if it exists
            IHittable enemyController = target.GetComponent<IHittable>();
            if (enemyController != null)
            {
                enemyController.GetHit(attackDamage);
            }
            IHittable parentHittable = target.transform.parent != null ? target.transform.parent.gameObject.GetComponent<IHittable>() : null;
            if (parentHittable != null)
            {
                parentHittable.GetHit(attackDamage);
            }

            return true;
        }

        //not in range, keep trying in KeepTryingToAttack
        else
        {
            //move up if not currently attacking, this is a failsafe to make sure the ally doesn't sit idle in some dumb position when they can't attack
            if (!currentlyAttacking)
            {
                follower.ChangeTarget(target.transform);
                StartCoroutine(KeepTryingToAttack());
                return false;
            }
            else
            {
                return false;
            }
            
        }
    }


    IEnumerator KeepTryingToAttack()
    {
        currentlyAttacking = true;
        bool hasAttacked = false;
        // The loop ends when the target is destroyed, cleared or deactivated, or one hit succeeds,
        // and waits one interval before each try.
        while (target != null && target.activeSelf && !hasAttacked) //coroutine stops if the target goes away or it hits an attack
        {
            yield return new WaitForSeconds(timeBetweenAttacks);
            if (AttackOnce())
            {
                hasAttacked = true;
            }
        }

        currentlyAttacking = false;
    }
}
