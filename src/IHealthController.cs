using UnityEngine;

/// <summary>
/// Anything with health that attacks, hits and poison can change.
/// </summary>
public interface IHealthController
{
    // Adds hp (negative for damage); false means the damage was refused or the owner died
    bool adjustHealth(float hp, bool silent = false);

    // Takes hp every timeBetweenDamage seconds until the poison ends
    void GetPoisoned(float timeBetweenDamage, float hp);

    GameObject GetGameObject();
}
