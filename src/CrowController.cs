/*
 * Makes a crow retreat when its health gets low. OnLowHealth sends it toward flyAwayPoint, stops
 * its patrol and any pending throw, and plays a sound one second later. Update destroys the crow
 * once its x position falls below flyOffScreenX. Reset cancels a pending throw, moves the crow
 * back to flyAwayPoint and re-enables the attack trigger.
 */
using UnityEngine;

public class CrowController : MonoBehaviour, ITransitions
{
    RangedAttacker rangedAttacker;
    DestinationMovement destinationMovement;
    public Transform flyAwayPoint;
    public GameObject attackTrigger;
    bool flyingAway;
    public float flyOffScreenX;
    // Start is called before the first frame update
    void Start()
    {
        rangedAttacker = GetComponent<RangedAttacker>();
        destinationMovement =  GetComponent<DestinationMovement>();
        flyingAway = false;
    }

    // Update is called once per frame
    void Update()
    {
        // This check only runs after OnLowHealth has set flyingAway. The crow is destroyed once it
        // is left of flyOffScreenX.
        if (flyingAway && this.transform.position.x < flyOffScreenX)
        {
            Destroy(this.gameObject);
        }
    }

    public void OnLowHealth()
    {
        flyingAway = true;
        Debug.Log("Crow flying away!");
        // GoHere is called before the movement component is disabled. A disabled
        // DestinationMovement makes StopMoving do nothing, so arriving triggers neither an attack
        // nor the next patrol point.
        destinationMovement.GoHere(flyAwayPoint, false);
        destinationMovement.attackAtDest = false;
        destinationMovement.enabled = false;
        if (rangedAttacker.GetAttackCoroutine() != null)
        {
            StopCoroutine(rangedAttacker.GetAttackCoroutine());
            
        }

        StartCoroutine(PlayFlyAwaySound());
    }

    private System.Collections.IEnumerator PlayFlyAwaySound()
    {
        yield return new WaitForSeconds(1);
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("CrowRun");
    }

    public void Reset()
    {
        if (rangedAttacker.GetAttackCoroutine() != null)
        {
            StopCoroutine(rangedAttacker.GetAttackCoroutine());
            // Clearing the field lets RangedAttacker.Attack start a new throw, because it only
            // starts one while throwCoroutine is null.
            rangedAttacker.throwCoroutine = null;
        }
        this.transform.position = flyAwayPoint.position;
        // Passes null as the follower's target, and willKeepDistance is false.
        destinationMovement.GoHere(null, false);

        if (attackTrigger != null)
        {
            attackTrigger.SetActive(true);
        }
    }
}
