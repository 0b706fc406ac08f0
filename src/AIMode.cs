/// <summary>
/// What an AI does on its current tick.
/// </summary>
public enum AIMode
{
    None,
    Attack,
    KeepUpgrade,
    Defence
}
