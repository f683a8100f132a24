/*
 * Models a breakable object with integer hit points. Each hit plays a sound, and while the
 * component is enabled it plays particles and subtracts damage. At zero or below, the object swaps
 * its unbroken model for the broken one and disables itself. Awake sets the starting HP and shows
 * whichever model matches it.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour, IHittable
{
    public int maxHP;
    int currentHP;

    public GameObject unbroken;
    public GameObject broken;

    public string soundEffectOnHit;
    public string soundEffectOnBreak;
    
    public ParticleSystem particleSystemOnHit ;

    [Range(0,1)]public float vibrateStrength;
    

    public void GetHit(float damage)
    {
        // The hit sound plays before the enabled check, so it still plays on an object that is
        // already broken.
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect(soundEffectOnHit);
        print("Hit barrier");
        if (enabled)
        {
            particleSystemOnHit.Play();

            
            // Damage is truncated toward zero, so a 2.9 hit removes 2 HP and a 0.5 hit removes
            // none.
            currentHP -= (int)damage;
            if (currentHP <= 0)
            {
                Break();
            }
            else
            {
                if (vibrateStrength > 0)
                {
                    // A hit that does not break the object vibrates at half strength for 0.25 s.
                    // Break uses full strength for 0.5 s.
                    DynamicInputController.InputController.VibrateController(vibrateStrength/2, 0.25f);
                }
            }
        }
    }

    public void GetPushed(Vector3 direction, float thrust = 1f) {}

    private void Break()
    {
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect(soundEffectOnBreak);
        broken.SetActive(true);
        unbroken.SetActive(false);

        // Disabling the component makes later GetHit calls skip the damage path.
        enabled = false;
        if (vibrateStrength > 0)
        {
            DynamicInputController.InputController.VibrateController(vibrateStrength, 0.5f);
        }

    }

    private void Awake()
    {
        currentHP = maxHP;
        // A maxHP of zero or less makes the object start already broken and disabled.
        if (currentHP <= 0)
        {
            broken.SetActive(true);
            unbroken.SetActive(false);
            enabled = false;
        }
        else
        {
            broken.SetActive(false);
            unbroken.SetActive(true);
        }


    }

    void Start()
    {
        
    }

    /// <summary>
    /// Poison arguments are ignored, so only the direct damage applies.
    /// </summary>
    public void GetHit(float damage, float poisonAmount, float poisonTime)
    {
        GetHit(damage);   
    }
}
