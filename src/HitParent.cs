/*
 * Passes hits on this object to the IHealthController on either its parent or itself, depending on
 * hitParent. Damage becomes a negative health change, and a positive poison amount also starts
 * poisoning.
 */
using UnityEngine;

public class HitParent : MonoBehaviour , IHittable
{
    public bool hitParent;

    public void GetHit(float damage)
    {
        // A plain hit carries no poison.
        GetHit(damage, 0, 0);
    }

    public void GetHit(float damage, float poisonAmount, float poisonTime)
    {
        IHealthController healthController;
        if(hitParent)
        {
            healthController = transform.parent.gameObject.GetComponent<IHealthController>();
        }
        else    //hit itself
        {
            healthController = gameObject.GetComponent<IHealthController>();
        }
        
        if (healthController != null)
        {
            healthController.adjustHealth(-damage);
            if (poisonAmount > 0) {
                // The arguments are swapped relative to the parameters: the poison time is the
                // delay between ticks, and the poison amount is the health lost per tick.
                healthController.GetPoisoned(poisonTime, poisonAmount);
            }
        }
        else
        {
            // The warning names the parent even when the lookup was on this object itself.
            Debug.LogWarning("No health interface attached to parent of " + transform.parent.name);
        }
    }

    /// <summary>
    /// Pushes are ignored.
    /// </summary>
    public void GetPushed(Vector3 direction, float thrust = 1)
    {}
}
