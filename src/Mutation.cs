/// <summary>
/// The mutation a sphere carries (Mutations DLC); Sphere adds the matching Mutation* component.
/// </summary>
public enum Mutation
{
    None,
    Bomb,
    Armor,
    OrganismSpeed,
    AntibodiesSpeed
}
