/// <summary>
/// How a level ended for the player.
/// </summary>
public enum LevelResult
{
    Victory,
    Defeat
}
