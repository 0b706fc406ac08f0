/*
 * Holds the audio clips for issuing move and upgrade commands; GameSettings.Init loads this asset
 * and exposes the clips as SelectorMoveClip and SelectorUpgradeClip.
 */
using UnityEngine;

namespace Sylania
{
public class SelectorSoundsData : ScriptableObject
{
    [SerializeField, Tooltip("Звук отдачи команды на движение")]
    private AudioClip _moveAudioClip;

    [SerializeField, Tooltip("Звук отдачи команды на апгрейд")]
    private AudioClip _upgradeAudioClip;

    public AudioClip MoveAudioClip
    {
        get { return _moveAudioClip; }
    }

    public AudioClip UpgradeAudioClip
    {
        get { return _upgradeAudioClip; }
    }
}
}
