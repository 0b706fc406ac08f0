/*
 * At start, asks the required SceneElementBase to move toward DestinationPoint, passing false.
 */
using UnityEngine;

[RequireComponent(typeof(SceneElementBase))]
public class InitialImpulse : MonoBehaviour
{
    [SerializeField] protected Vector2 DestinationPoint;

    private void Start()
    {
        GetComponent<SceneElementBase>().SendMove(DestinationPoint, false);
    }
}
