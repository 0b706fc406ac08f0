namespace Sylania
{
    /// <summary>
    /// The skills a player can use. Undefined stands for no skill; the New Life skills follow in
    /// the order the boss levels unlock them, then the Static campaign's skills.
    /// </summary>
    public enum PlayerSkill
    {
        Undefined,
        Slime,
        Antibodies,
        Frozen,
        Blob,
        Lightning,
        Connection,
        CaptureAntibodies,
        Gravitation,
        PushAntibodies,
        Nipper,
        Shield
    }
}
