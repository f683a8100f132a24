/*
 * Drives a Unity Animator through trigger and parameter names set in the inspector, so one script
 * can serve characters with different animator setups. Move and FaceDirection write the movement
 * direction floats, StopMoving and Die restore the stored facing, and Attack, Die and WakeUp fire
 * triggers. Any optional name left as an empty string makes the matching call skip that parameter.
 * The Animator reference is fetched in Start, so other calls depend on Start having run.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CharacterAnimator : MonoBehaviour
{
    Animator animator;
    bool isMoving;
    float timeLastMoved;
    [SerializeField] private string startMovingAnim;
    [SerializeField] private string stopMovingAnim;
    [SerializeField] private string horizontalMoveValue;
    [SerializeField] private string verticalMoveValue;
    [SerializeField] private string horizontalAttackValue;
    [SerializeField] private string verticalAttackValue;
    [SerializeField] private string attackAnim;
    [SerializeField] private string deathAnim;
    [SerializeField] private string wakeUpTrigger;
    Facing faceDir;


    void Start()
    {
        animator = GetComponent<Animator>();
        timeLastMoved = 0;
        isMoving = false;
        faceDir = Facing.Neutral;
    }

    public void ChangeMovementAnim(string newAnim, bool triggerNow = false)
    {
        // The new trigger name is also what later Move and WakeUp calls fire.
        startMovingAnim = newAnim;

        if (triggerNow)
        {
            animator.SetTrigger(startMovingAnim);
        }
    }

    public bool CheckCurrentAnim(string animToCheck)
    {
        // Checks only base layer 0, by state name.
        return animator.GetCurrentAnimatorStateInfo(0).IsName(animToCheck);
    }

    //restart the movement animation in the dominant direction
    //if enough time has passed since the last movement update
    public void Move(float x, float y, bool checkIfMoving=true)
    {
        // The larger absolute component decides the facing, so movement is reduced to one of four
        // directions.
        float mag = Mathf.Max(Mathf.Abs(x), Mathf.Abs(y));
        if (mag >= 0.0001f)
        {
            // With checkIfMoving, the trigger is refired only when starting from rest or more than
            // 0.15 seconds after the last accepted call, which keeps per-frame calls from
            // restarting the animation every frame.
            if (!checkIfMoving || (!isMoving || Time.time - timeLastMoved > 0.15f))
            {
                animator.SetTrigger(startMovingAnim);
                // Horizontal wins ties: x=0.5, y=-0.5 gives horizontal 1 and vertical 0, while
                // x=0.3, y=-0.8 takes the vertical branch and sets vertical -1.
                if (Mathf.Abs(Mathf.Abs(x) - mag) <= 0.0001f)
                {
                    if (x < 0)
                    {
                        animator.SetFloat(horizontalMoveValue, -1);
                        animator.SetFloat(verticalMoveValue, 0);
                    }
                    else if (x > 0)
                    {
                        animator.SetFloat(horizontalMoveValue, 1);
                        animator.SetFloat(verticalMoveValue, 0);
                    }
                }
                else //x is not the maximum value
                {
                    if (y < 0)
                    {
                        animator.SetFloat(verticalMoveValue, -1);
                        animator.SetFloat(horizontalMoveValue, 0);
                    }
                    else if (y > 0)
                    {
                        animator.SetFloat(verticalMoveValue, 1);
                        animator.SetFloat(horizontalMoveValue, 0);
                    }
                }


                timeLastMoved = Time.time;
                isMoving = true;
            }
        }
    }

    public void StopMoving()
    {
        if (stopMovingAnim.Length > 0)
        {
            animator.SetTrigger(stopMovingAnim);
        }
        // Restores the facing chosen through SetFaceDirection, so an idle character ends up
        // looking the stored way.
        FaceCorrectDirection();
        isMoving = false;
        // With isMoving false and the timestamp zeroed, the next Move call triggers immediately.
        timeLastMoved = 0;
    }

    public void SetFaceDirection(Facing newFaceDir)
    {
        faceDir = newFaceDir;
    }

    public void FaceDirection(float x, float y)
    {
        animator.SetFloat(horizontalMoveValue, x);
        animator.SetFloat(verticalMoveValue, y);

    }

    //if the NPC is facing neither, just leave the animator alone
    //this would happen if they run into another NPC head on
    public void FaceCorrectDirection()
    {
        if (faceDir == Facing.Left)
        {
            FaceDirection(-1, 0);
        }
        else if (faceDir == Facing.Right)
        {
            FaceDirection(1, 0);
        }
    }

    public void Attack(float attackX=0, float attackY=0, string attackName="")
    {
        if (horizontalAttackValue.Length > 0)
        {
            animator.SetFloat(horizontalAttackValue, attackX);
        }
        if (verticalAttackValue.Length > 0)
        {
            animator.SetFloat(verticalAttackValue, attackY);
        }
        // The inspector attack trigger takes priority; the attackName argument is used only when
        // that field is empty.
        if (attackAnim.Length > 0)
        {
            animator.SetTrigger(attackAnim);
        }
        else
        {
            animator.SetTrigger(attackName);
        }
    }

    public void Die()
    {
        // Stopping first resets the moving state and facing before the death trigger fires.
        StopMoving();
        if (deathAnim.Length > 0)
        {
            animator.SetTrigger(deathAnim);
        }
    }

    public void WakeUp()
    {
        if (wakeUpTrigger.Length > 0)
        {
            animator.SetTrigger(wakeUpTrigger);
        }
        // The movement trigger always fires, even when there is no wake-up trigger.
        animator.SetTrigger(startMovingAnim);
    }
}
