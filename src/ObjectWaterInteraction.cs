/*
 * Destroys any object with a Rigidbody2D and a name containing "crystal" or "Crystal" once it
 * comes to rest inside this trigger.
 */
using UnityEngine;

public class ObjectWaterInteraction : MonoBehaviour
{
    private void OnTriggerStay2D(Collider2D collider2D)
    {
        GameObject obj = collider2D.gameObject;
        //if the object is the crystal, and it is asleep.
        // Keys are not destroyable
        if (obj.name.Contains("crystal") || obj.name.Contains("Crystal"))
        {
            if (obj.GetComponent<Rigidbody2D>() != null)
            {
                print("object has rigidbody");
                // The check repeats on every physics step of overlap. A crystal sliding through is
                // destroyed only after its speed drops to 0.001 or less.
                if (obj.GetComponent<Rigidbody2D>().velocity.magnitude <= 0.001)
                { 
                    print("object is sleeping");
                    Destroy(obj);
                    print("object is destroyed");
                }
                
            }
        }
    }
}
