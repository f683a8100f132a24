/*
 * Damages the player whenever a collider with the "PlayerCollider" tag enters this object's
 * trigger. Start finds the player by its "Player" tag once, and each hit applies negative
 * attackDamage through that object's IHealthController.
 */
using UnityEngine;

public class Attacker : MonoBehaviour, IDamageController
{
    private GameObject luna;
    public float attackDamage; // Change the value in the game inspector on the fly, not in the script.
    private string targetType = "PlayerCollider";
    public string TargetType => targetType;

    public void Attack(IHealthController target) 
    {
        target.adjustHealth(-attackDamage);
    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.gameObject.tag == targetType)
        {
            // The damage goes to the player found in Start, not to the object whose collider
            // entered the trigger.
            Attack(luna.GetComponent<IHealthController>());
        }
    }

   
    void Start()
    {
       
        luna = GameObject.FindGameObjectWithTag("Player");
        if (luna == null)
        {
            Debug.LogWarning("Could not find luna in scene");
        }
       
    }


}
