/*
 * Scatters BackgroundElement copies over a rectangle reaching XSize and YSize either side of this
 * position: Start lays out a count-by-count grid, and every time more than SpawnTime seconds
 * accumulate, each grid point gets one jittered copy.
 */
using UnityEngine;

public class SmallBackgroundManager : MonoBehaviour {

	public GameObject BackgroundElement;
	public float SpawnTime;
	public float SpawnCount;
	public float XSize;
	public float YSize;

	float currentTime;
	Vector2[,] points;
	int count;
	float step;

	void Start () {
		// Count is the floor of the square root: SpawnCount 10 gives 3, so 9 copies per wave; with
		// XSize 5 the x points lie at -5, -1.67 and 1.67 from the center.
		count = (int)Mathf.Sqrt(SpawnCount);
		points = new Vector2[count, count];

		var generationXStep = XSize*2f / count;
		var generationYStep = YSize*2f / count;

		step = generationXStep;

		var xStart = transform.position.x - XSize;
		var yStart = transform.position.y - YSize;

		for (int i = 0; i < count; i++) {
			for (int j = 0; j < count; j++) {
				points[i,j] = new Vector3(xStart+(i*generationXStep), yStart+(j*generationYStep));
			}
		}

		SpawnAll();
		currentTime = 0;
	}
	
	void Update () {
		if (currentTime > SpawnTime)
		{
			currentTime = 0;
			SpawnAll();
		}
		else
		{
			currentTime += Time.deltaTime;
		}
	}

	void SpawnAll()
	{
		for (int i = 0; i < count; i++) {
			for (int j = 0; j < count; j++) {
				Spawn(points[i,j]);
			}
		}
	}


	void Spawn(Vector3 pos)
	{
		// The jitter is within plus or minus step on both axes, using the x spacing for y as well.
		pos += new Vector3(Random.value*step*2 - step, Random.value*step*2 - step);
		var go = GameObject.Instantiate(BackgroundElement, pos, Quaternion.identity);
		go.transform.parent = transform;
	}
}
