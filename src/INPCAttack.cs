using UnityEngine;

/// <summary>
/// An enemy's attack, started when it reaches a destination.
/// </summary>
public interface INPCAttack
{
    void Attack();

    // The running attack, or null when not attacking
    Coroutine GetAttackCoroutine();
}
