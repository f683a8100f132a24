/// <summary>
/// A scene's story manager; ResetScene puts the scene back after Luna dies.
/// </summary>
public interface IStorypoints
{
    void ResetScene();
}
