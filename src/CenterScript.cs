/*
 * Handles trigger contacts of a point's center. Two centers with different owners kill each other.
 * A point that is not attacking and touches a foreign sphere is put into that sphere unless it is
 * dead, then killed. An upgrading point touching its own sphere joins the upgrade.
 */
using UnityEngine;

public class CenterScript : MonoBehaviour {

	public Point point;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "PointCenter")
		{
			var otherScript = other.GetComponent<CenterScript>().point;
			var thisScript = this.point;

			if (otherScript != null && thisScript != null && thisScript.Owner != otherScript.Owner) {
				
				thisScript.Kill(battle: true);
				otherScript.Kill(battle: true);
			}
		}

		if (other.gameObject.tag == "Sphere")
		{
			var script = other.GetComponent<Sphere>();
			if (point.Owner != script.spawner.Owner)
			{
                if (point.Mode != PointMode.Attack)
                {
                    if (point.Mode != PointMode.Dead)
                    {
                        script.PutPoint(point);
                    }
                    point.Kill(battle: true);
                }
            }
            else if(point.Mode == PointMode.Upgrade)
			{
				script.AddToUpgrade(point);
			}
		}
	}
}
