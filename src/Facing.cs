/// <summary>
/// The side a character turns to once it stops; Neutral leaves it as it is.
/// </summary>
public enum Facing
{
    Neutral,
    Left,
    Right
}
