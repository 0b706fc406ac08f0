/// <summary>
/// An AI's way of play, picked at random: AI casts Random.Range(0, 3), so the values run 0 to 2.
/// </summary>
public enum AIStrategy
{
    Rush = 0,
    Ravenous = 1,
    Offensive = 2
}
