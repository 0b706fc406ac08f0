/// <summary>
/// A sphere's size change while it is downgraded or upgraded; None when it keeps its size.
/// </summary>
public enum SizeMode
{
    None,
    SizeDown,
    SizeUp
}
