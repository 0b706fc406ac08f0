/*
 * Stores camera movement, drag and zoom tuning as serialized values in a ScriptableObject asset,
 * each readable only through a get-only property.
 */
using UnityEngine;

namespace Sylania
{
public class CameraControlsData : ScriptableObject
{
    [SerializeField, Tooltip("Расстояние, на которое сдвинется камера при управлении с клавиатуры")]
    private float _cameraFixedShiftForKeys = 10f;

    [SerializeField, Tooltip("Скорость движения")]
    private float _speedLerp = 4.5f;

    [SerializeField, Tooltip("Расстояние для перемещения мышью после окончания Drag")]
    private float _distanceMouseLerp = 4f;

    /// <summary>
    /// Has no initializer, unlike the right-button threshold, so it stays 0 unless the asset sets a
    /// value.
    /// </summary>
    [SerializeField, Tooltip("Задержка перед движением мышью СКМ")]
    private float _mouseDragThresholdMB;
    
    [SerializeField, Tooltip("Задержка перед движением мышью ПКМ")]
    private float _mouseDragThresholdRB = 0.5f;

    [SerializeField, Tooltip("Скорость зума")]
    private float _zoomSpeed = 30f;

    public float CameraFixedShiftForKeys
    {
        get { return _cameraFixedShiftForKeys; }
    }

    public float SpeedLerp
    {
        get { return _speedLerp; }
    }

    public float DistanceMouseLerp
    {
        get { return _distanceMouseLerp; }
    }

    public float MouseDragThresholdMB
    {
        get { return _mouseDragThresholdMB; }
    }

    public float ZoomSpeed
    {
        get { return _zoomSpeed; }
    }

    public float MouseDragThresholdRB
    {
        get { return _mouseDragThresholdRB; }
    }
}
}
