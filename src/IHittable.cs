using UnityEngine;

/// <summary>
/// Anything a water slap, a thrown item or an ally's attack can hit.
/// </summary>
public interface IHittable
{
    void GetHit(float damage);

    // Hit that can also poison, for items such as the purpleberry
    void GetHit(float damage, float poisonAmount, float poisonTime);

    void GetPushed(Vector3 direction, float thrust = 1);
}
