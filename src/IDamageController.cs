/// <summary>
/// Anything that deals damage to a health controller, and the tag of what it targets.
/// </summary>
public interface IDamageController
{
    string TargetType { get; }

    void Attack(IHealthController target);
}
