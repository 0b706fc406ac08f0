/*
 * Spawns a BackgroundElement copy at this position on Start, then again whenever more than
 * SpawnTime seconds have accumulated; each copy is parented here with unit local scale.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {

	public GameObject BackgroundElement;
	public float SpawnTime;
	private float currentTime;

	void Start () {
		Spawn();
		currentTime = 0;
	}

	void Update () {
		if (currentTime > SpawnTime)
		{
			currentTime = 0;
			Spawn();
		}
		else
		{
			currentTime += Time.deltaTime;
		}
	}

	void Spawn()
	{
		var go = GameObject.Instantiate(BackgroundElement, transform.position, Quaternion.identity);
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
	}
}
