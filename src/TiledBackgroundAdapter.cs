/*
 * In the main menu, centres the mesh on the main camera's orthographic bounds, keeping its z, and
 * sizes the texture tiling to the camera; elsewhere it applies the fixed IngameScale.
 */
using UnityEngine;

public class TiledBackgroundAdapter : MonoBehaviour 
{

	public Vector2 IngameScale = new Vector2(20, 20);

	public float TextureScale = 20;
	public float Aspect = 1.76628f;

	private void Start()
	{
		if (Utils.IsMainMenu())
		{
			var cameraBounds = Camera.main.OrthographicBounds();
			Adapt(cameraBounds);
		}
		else
		{
			GetComponent<MeshRenderer>().sharedMaterial.mainTextureScale = IngameScale;
		}
	}

	void Adapt(Bounds cameraBounds)
	{
		var cameraSize = cameraBounds.size;

		var transform = this.transform;
		var center = cameraBounds.center;
		center.z = transform.position.z;
		transform.position = center;

		var material = GetComponent<MeshRenderer>().sharedMaterial;

		var textureWidth = material.mainTexture.width;
		var textureHeight = material.mainTexture.height;

		// TextureScale 20, a camera 20 units wide and a 400-pixel-wide texture give x tiling 1; y
		// is also multiplied by Aspect.
		var texScale = new Vector2(TextureScale*cameraSize.x / textureWidth, Aspect*TextureScale*cameraSize.y / textureHeight);
		material.mainTextureScale = texScale;
	}
}
