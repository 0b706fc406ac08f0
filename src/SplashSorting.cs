/*
 * Puts the particle system's renderer on the Explosion sorting layer at start.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class SplashSorting : MonoBehaviour {
    void Start () {
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Explosion";
    }
}
