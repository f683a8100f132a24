/// <summary>
/// AI behaviour changes an EnemyController triggers from its health.
/// </summary>
public interface ITransitions
{
    void OnLowHealth();
}
