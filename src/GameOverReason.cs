/// <summary>
/// The two reasons a game can end: MOVE or HEART.
/// </summary>
public enum GameOverReason
{
    MOVE,
    HEART
}
