/*
 * Every tickTime seconds, calls Spawn count times on each listed sphere's spawner directly, which
 * skips the cap and timer checks in the spawner's Update; the defaults give 3 points per sphere
 * every 3 seconds.
 */
using UnityEngine;

public class PerfTester : MonoBehaviour
{
    public float tickTime = 3;
    public int count = 3;
    public Sphere[] spheres;

    private float tickTimer;

    void Start ()
    {
		
	}
	
	void Update ()
    {
	    if(tickTimer > tickTime)
        {
            tickTimer = 0;
            foreach(var sp in spheres)
            {
                for(int i = 0;i < count; ++i)
                {
                    sp.spawner.Spawn();
                }
            }
        }
        else
        {
            tickTimer += Time.deltaTime;
        }
	}
}
