/*
 * After tTime seconds, spawns one UpgradeItem here and hands its upgradeScript Count minus one, so
 * copies chain until Count reaches zero; OnTweenFinish destroys the object.
 */
using UnityEngine;

public class upgradeScript : MonoBehaviour {

	public GameObject UpgradeItem;
	public int Count;

	float timer;
	public float tTime;
	bool spawned;

	// Update is called once per frame
	void Update () 
	{
		if (!spawned)
		{
			if (timer > tTime)
			{
				timer = 0;
				Spawn();
			}
			else
			timer+= Time.deltaTime;
		}
	}

	public void OnTweenFinish()
	{
		Destroy(this.gameObject);
	}

	void Spawn()
	{
		// Set before the Count check so the timer stops even when nothing spawns; Count 3 yields
		// three further copies.
		spawned = true;
		if (Count <= 0)
			return;

		var go = GameObject.Instantiate(UpgradeItem, transform.position, Quaternion.identity);
		Count--;
		go.GetComponent<upgradeScript>().Count = Count;
	}


}
