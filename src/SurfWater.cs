/*
 * Trigger zone that switches the object named exactly Patchie between surfing and walking.
 * Entering sets the surf animation and Patchie's isSurfing flag, and exiting restores walking.
 * While Patchie is inside, the surf animation is reapplied whenever the current animation is not
 * Surf.
 */
using UnityEngine;

public class SurfWater : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.gameObject.name.Equals("Patchie"))
        {
            collider2D.gameObject.GetComponent<CharacterAnimator>().ChangeMovementAnim("StartSurfing", false);
            collider2D.gameObject.GetComponent<Patchie>().isSurfing = true;
        }
    }

    void OnTriggerStay2D(Collider2D collider2D)
    {
        if (collider2D.gameObject.name.Equals("Patchie"))
        {
            CharacterAnimator animator = collider2D.gameObject.GetComponent<CharacterAnimator>();
            // Restores surfing if another call changed the animation while Patchie is still in the
            // water.
            if (!animator.CheckCurrentAnim("Surf"))
            {
                animator.ChangeMovementAnim("StartSurfing", false);
                collider2D.gameObject.GetComponent<Patchie>().isSurfing = true;
            }
        }
    }

    void OnTriggerExit2D(Collider2D collider2D)
    {
        if (collider2D.gameObject.name.Equals("Patchie"))
        {
            collider2D.gameObject.GetComponent<CharacterAnimator>().ChangeMovementAnim("StartWalking", false);
            collider2D.gameObject.GetComponent<Patchie>().isSurfing = false;
        }
    }
}
