/// <summary>
/// Events passed through EventManager between organisms, their skills and the skill buttons.
/// </summary>
public enum EVENT_TYPE
{
    ORGANISM_PLAYER_SELECTED,
    ORGANISM_PLAYER_DESELECTED,
    ALL_ORGANISM_DESELECTED,
    ADD_SKILL_TO_ORGANISMS,
    CONNECTION_DESTROYED,
    NIPPER_SELECTED,
    TRY_MOVE_SELECTED_NIPPER,
    SET_TARGET_TO_NIPPER
}
