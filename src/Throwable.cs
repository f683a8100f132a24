/*
 * A thrown projectile. Start reads its damage and range from ItemList by the serialized itemName
 * and builds its target tags: "Enemy" for player throwables, "PlayerCollider" and "Player"
 * otherwise, plus "NPC" and "Obstacle" in both cases. Each frame Update measures its distance from
 * thrower, which the spawner sets. Once at or past range, it stops, spawns collectiblePf there if
 * set, and destroys itself. Touching a target tag by trigger or by collision also stops and
 * destroys it, then calls IHittable on the object hit if it has one.
 */
using System.Collections.Generic;
using UnityEngine;

public class Throwable : MonoBehaviour
{
    [SerializeField]
    private string itemName;

    [SerializeField]
    private GameObject collectiblePf;

    /// <summary>
    /// Must be set before the first Update. Left at zero, range is measured from the world origin.
    /// </summary>
    public Vector3 thrower;

    private int damage;
    private int range;

    public bool isPlayerThrowable = true;
    List<string> targets = new List<string>();
    private void OnTriggerEnter2D(Collider2D col)
    {
        bool isTarget = false;
        Debug.Log("hit object " + col.gameObject.name + " with tag " + col.gameObject.tag);
        foreach (string tag in targets)
        {
            if (col.gameObject.CompareTag(tag))
            {
                isTarget = true;
                break;
            }
        }
        //if the thrown item hits any of the right targets, or any obstacles in the way
        if (isTarget || col.gameObject.CompareTag("Obstacle"))
        {
            // Velocity is saved before zeroing because GetPushed uses it as the push direction.
            Vector3 vel = gameObject.GetComponent<Rigidbody2D>().velocity;
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            // Destroy is deferred to the end of the frame, so the hit handling below still runs.
            Destroy(gameObject);

            if(col.gameObject.TryGetComponent(out IHittable hit))
            {
                
                // itemName needs entries in the poison amount, poison time and damage tables, or
                // indexing throws.
                if(ItemList.throwItemPoisonAmount[itemName] > 0)
                {
                    hit.GetHit(ItemList.throwItemDamage[itemName], ItemList.throwItemPoisonAmount[itemName], ItemList.throwItemPoisonTime[itemName]);
                }
                else
                {
                    hit.GetHit(ItemList.throwItemDamage[itemName]);
                    // Works out to 5.
                    float pushStrength = 2.5f * 2;
                    hit.GetPushed(vel, pushStrength);
                }
            }
            else
            {
                print(col.gameObject.name + " is not hittable");
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        bool isTarget = false;
        Debug.Log("hit object " + col.gameObject.name + " with tag " + col.gameObject.tag);
        foreach (string tag in targets)
        {
            if (col.gameObject.CompareTag(tag))
            {
                isTarget = true;
                break;
            }
        }
        //if the thrown item hits any of the right targets, or any obstacles in the way
        if (isTarget || col.gameObject.CompareTag("Obstacle"))
        {
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            Destroy(gameObject);

            if (col.gameObject.TryGetComponent(out IHittable hit))
            {
                // Uses the damage cached in Start. This path applies no poison and no push.
                hit.GetHit(damage);
            }
            else
            {
                print(col.gameObject.name + " is not hittable");
            }
        }
    }
    void Start()
    {
        damage = ItemList.throwItemDamage[itemName];
        range = ItemList.throwItemRange[itemName];
        if (isPlayerThrowable)
        {
            targets.Add("Enemy");
        }
        else
        {
            targets.Add("PlayerCollider");
            targets.Add("Player");
        }

        targets.Add("NPC");
        targets.Add("Obstacle");
    }
    
    private void Update()
    {
        // Example: a crystal (range 5) thrown from (0,0) stops once it reaches (5,0), since a
        // distance of 5 meets >= 5.
        if (Vector2.Distance(gameObject.transform.position, thrower) >= range)
        {
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            
            if(collectiblePf != null)
            {
                Instantiate(collectiblePf, gameObject.transform.position, Quaternion.identity);
            }

            Destroy(gameObject);
        }
    }
    
}
