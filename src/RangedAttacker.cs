/*
 * Throws a projectile at a target. Attack picks the direction, plays the animation and sound, and
 * starts one delayed throw. After timeToThrow, the projectile spawns at whichever of four start
 * points matches the dominant axis and is pushed along the direction. throwCoroutine doubles as a
 * busy flag that DestinationMovement and CrowController read through GetAttackCoroutine.
 */
using UnityEngine;
using System.Collections;

public class RangedAttacker : MonoBehaviour, INPCAttack
{

    public Transform target;
    public GameObject projectile;
    public string projectileLayer;

    public Transform leftThrowStart;
    public Transform rightThrowStart;
    public Transform forwardThrowStart;
    public Transform backwardThrowStart;

    public float timeToThrow = 0.3f;
    public float throwSpeed = 8;
    CharacterAnimator animator;

    public Coroutine throwCoroutine;

    public string attackSound;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<CharacterAnimator>();
        throwCoroutine = null;
        if (target == null)
        {
            Debug.LogWarning("No target set for ranged attacker: " + gameObject.name);
        }
    }

    /// <summary>
    /// The animation and sound play on every call, but a new throw starts only when none is
    /// pending. The direction is fixed at this moment.
    /// </summary>
    public void Attack()
    {
        Vector2 throwDir = (target.position - transform.position).normalized;
        animator.Attack(throwDir.x, throwDir.y);
        if (attackSound.Length > 0)
        {
            SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect(attackSound);
        }

        if (throwCoroutine == null)
        {
            throwCoroutine = StartCoroutine(ThrowEnum(throwDir));
        }
    }

    private IEnumerator ThrowEnum(Vector2 throwDir)
    {
        yield return new WaitForSeconds(timeToThrow);

        Vector3 spawnLocation;

        // The larger component picks the side. For example, (0.6,-0.8) has the larger |y|, and
        // negative y selects forwardThrowStart. Equal components go to the vertical branch.
        if (Mathf.Abs(throwDir.x) > Mathf.Abs(throwDir.y))
        {
            if (throwDir.x > 0)
            {
                spawnLocation = rightThrowStart.position;
            }
            else
            {
                spawnLocation = leftThrowStart.position;
            }
        }
        else
        {
            if (throwDir.y > 0)
            {
                spawnLocation = backwardThrowStart.position;
            }
            else
            {
                spawnLocation = forwardThrowStart.position;
            }
        }

        GameObject proj = Instantiate(projectile, spawnLocation, Quaternion.identity);
        proj.layer = LayerMask.NameToLayer(projectileLayer);
        proj.GetComponent<Throwable>().thrower = this.gameObject.transform.position;
        // Force mode over a single step makes the launch speed depend on throwSpeed, the
        // projectile's mass and the physics timestep.
        proj.GetComponent<Rigidbody2D>().AddForce(throwDir * throwSpeed);
        animator.FaceDirection(throwDir.x, throwDir.y);
        // Clearing the flag lets the next Attack start another throw.
        throwCoroutine = null;
    }

    public Coroutine GetAttackCoroutine()
    {
        return throwCoroutine;
    }
}
