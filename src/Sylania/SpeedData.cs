/*
 * Stores sphere movement tuning: default speed, acceleration, and the distance at which braking
 * starts, once for conquered spheres and once for the player's sphere, plus the player's mass.
 * GameSettings.Init loads it from Resources and republishes each value as a static property. Once
 * the asset has been saved, the game reads the values serialized in the asset, not these field
 * initializers.
 */
using UnityEngine;

namespace Sylania
{
public class SpeedData : ScriptableObject
{
	[SerializeField, Tooltip("Дефолтная скорость всех сфер")]
	private float _defaultConqueredSphereSpeed = 3;

	[SerializeField, Tooltip("Ускорение всех сфер")]
	private float _conqueredSphereAcceleration = 4;

	[SerializeField, Tooltip("Дистанция(sqrt), на которой начнется торможение")]
	private float _conqueredSphereDistanceDeacceleration = 5;

	/// <summary>
	/// The Header groups the player fields in the Inspector; each one mirrors a conquered-sphere
	/// field above with the same default.
	/// </summary>
	[Header("Игрок")]
	[SerializeField, Tooltip("Дефолтная скорость сферы игрока")]
	private float _defaultPlayerSphereSpeed = 3;

	[SerializeField, Tooltip("Ускорение сферы игрока")]
	private float _playerSphereAcceleration = 4;

	[SerializeField, Tooltip("Дистанция(sqrt), на которой начнется торможение сферы игрока")]
	private float _playerSphereDistanceDeacceleration = 5;

    [SerializeField, Tooltip("Масса игрока")]
    private float _playerSphereMass = 5f;

    public float DefaultConqueredSphereSpeed
	{
		get { return _defaultConqueredSphereSpeed; }
	}

	public float ConqueredSphereAcceleration
	{
		get { return _conqueredSphereAcceleration; }
	}

	public float ConqueredSphereDistanceDeacceleration
	{
		get { return _conqueredSphereDistanceDeacceleration; }
	}

	public float DefaultPlayerSphereSpeed
	{
		get { return _defaultPlayerSphereSpeed; }
	}

	public float PlayerSphereAcceleration
	{
		get { return _playerSphereAcceleration; }
	}

	public float PlayerSphereDistanceDeacceleration
	{
		get { return _playerSphereDistanceDeacceleration; }
	}

    public float PlayerSphereMass
    {
        get { return _playerSphereMass; }
    }
}
}
