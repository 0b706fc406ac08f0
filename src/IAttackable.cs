using UnityEngine;

/// <summary>
/// Something points can be sent against and that takes damage: a sphere, a point or a scene
/// element.
/// </summary>
public interface IAttackable
{
    Transform GetTransform();

    bool IsSameOwner(int id);

    void ApplyDamage(float dmg, bool checkConnections = true);
}
