/*
 * Tracks an enemy's health and reactions. adjustHealth applies the change, flashes and plays a
 * sound on damage, destroys the enemy at zero, and fires the low-health transition and health bar.
 * Start registers the enemy with the player's PlayerFighter, and OnDestroy unregisters it.
 * GetPoisoned runs one repeating silent damage coroutine at a time.
 */
using UnityEngine;
public class EnemyController : MonoBehaviour, IHealthController, IHittable {

    public float maxHealth = 3;
    public float lowHealth;
    float health;

    PlayerFighter luna;
    public SpriteRenderer spriteRenderer;

    bool isCurrentlyDamageable = true;
    public Rigidbody2D rb2D;
    public bool playBattleMusic = true;

    ITransitions aiTransitions;

    public string soundEffectOnHit;

    public UnityEngine.UI.Image healthBar;

    public float Health { get { return health; } }

    /// <summary>
    /// Hits through IHittable do nothing here. Damage arrives through adjustHealth, as HitParent
    /// calls it.
    /// </summary>
    public void GetHit(float damage) { }

    public void GetHit(float damage, float poisonAmount, float poisonTime) { }

    public void GetPushed(Vector3 direction, float thrust = 1f)
    {
        print("GET PUSHED " + direction + " " + thrust + " // " + direction * thrust);
        // ForceMode2D.Force applies the thrust over a single physics step, so the push is far
        // weaker than the same value used as an impulse.
        rb2D.AddForce(direction * thrust, ForceMode2D.Force);
    }

    /// <summary>
    /// Returns false only when this call drops health to zero or below and destroys the enemy.
    /// Ignored calls, made while disabled or undamageable, still return true. Healing is not capped
    /// at maxHealth.
    /// </summary>
    public bool adjustHealth(float hp, bool silent = false) {

        print("adjust health");

        if (enabled && isCurrentlyDamageable) {
            health += hp;
            Debug.Log("Health changed by " + hp + " points");

            //Animations for take Damage
            if (hp < 0)
            {
                // Feedback requires a non-empty sound name and a non-silent call. Poison ticks
                // pass silent, so they neither flash nor vibrate.
                if(soundEffectOnHit.Length > 0 && !silent) 
                {
                    SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect(soundEffectOnHit);
                    DynamicInputController.InputController.VibrateController(0.05f, 0.1f);
                    StartCoroutine(flashColor(new Color(1, 0, 0, 0.5f),2));   
                }
            }
            
            
            
            if (health <= 0) {
                Destroy(gameObject);
                return false;
            } else {
                // This fires on every call that leaves health above zero and at or below
                // lowHealth, not only when health first crosses the threshold.
                if (health <= lowHealth && aiTransitions != null)
                {
                    aiTransitions.OnLowHealth();
                }

                if (healthBar != null)
                {
                    // For example, 2 health out of maxHealth 3 fills the bar to about 0.67.
                    healthBar.fillAmount = health/maxHealth;
                }
      
            }
        }
        return true;
    }


    /// <summary>
    /// Alternates the given color and white every 0.1 s. Two flashes take 0.4 s.
    /// </summary>
    private System.Collections.IEnumerator flashColor(Color col, int numTimesToFlash)
    {
        for (int i = 0; i < numTimesToFlash; i++)
        {
            spriteRenderer.color = col;
            yield return new WaitForSeconds(0.1f);
            spriteRenderer.color = new Color(1,1,1,1);
            yield return new WaitForSeconds(0.1f);
        }
        
        spriteRenderer.color = new Color(1, 1, 1, 1);

    }
    
    
    private void OnDestroy() {
        if (luna != null) {
            luna.RemoveEnemy(gameObject);
        }
    }

    Coroutine poisonCoroutine;

    public void GetPoisoned(float timeBetweenDamage, float hp) {
        // Replaces any running poison, so repeated poisoning never stacks ticks.
        if (poisonCoroutine != null) {
            StopCoroutine(poisonCoroutine);
        }
        poisonCoroutine = StartCoroutine(BePoisoned(timeBetweenDamage, hp));
    }

    // Loses hp silently every timeBetweenDamage seconds while the enemy lives.
    private System.Collections.IEnumerator BePoisoned(float timeBetweenDamage, float hp) {
        // Stops once health reaches zero. For example, poisoning with 0.5 hp per 1 s tick kills a
        // 3-health enemy after six ticks. While the enemy is undamageable, the ticks continue but
        // change nothing.
        while (health > 0) {
            yield return new WaitForSeconds(timeBetweenDamage);
            adjustHealth(-hp, true);
        }
    }

    public GameObject GetGameObject() {

        return gameObject;
    }

    private void Start() {
        health = maxHealth;
        luna = GameObject.FindGameObjectWithTag("Player").gameObject.GetComponent<PlayerFighter>();
        if (luna == null) {
            Debug.LogWarning("Enemy could not find Luna");
            // Returning early leaves aiTransitions null and skips AddEnemy, so low health never
            // triggers a transition.
            return;
        }

        aiTransitions = GetComponent<ITransitions>();
        
        // Registration pairs with RemoveEnemy in OnDestroy.
        luna.AddEnemy(gameObject, playBattleMusic);
    }

    public void changeDamageability(bool damageable) {
        isCurrentlyDamageable = damageable;
    }


}
