/// <summary>
/// Dialogs made by DialogsManager; each name is the path of its prefab under "Prefabs/UI/".
/// </summary>
public enum GUIElements
{
    OptionsPanel,
    YesNoPanel,
    ResetDialogPanel,
    EvolutionPanel,
    LevelEndPanel,
    GameEndPanel,
    PoolDialogPanel,
    RecommendPanel,
    FoldedTutorialPanel,
    IngameTutorialPanel
}
