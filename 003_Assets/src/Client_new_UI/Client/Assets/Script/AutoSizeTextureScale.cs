/*
 * On Start, rescales the object's X and Z so its size follows its main texture's pixel size
 * relative to 512; Y is left unchanged.
 */
using UnityEngine;

public class AutoSizeTextureScale : MonoBehaviour {

	private float baseTexWidth = 512.0f;
	private float baseTexHeight = 512.0f;

	// Use this for initialization
	void Start () {
		ResizeTextureScale();
	}

	private void ResizeTextureScale()
	{
		Texture texture = gameObject.renderer.material.mainTexture;
		Vector3 localScale = gameObject.transform.localScale;
		
		if(localScale.x == 0.0f)
		{
			localScale.x = 1.0f;
		}
		
		if(localScale.z == 0.0f)
		{
			localScale.z = 1.0f;
		}
		
		// Example: a 1024x256 texture on scale (2, _, 1) becomes (4, _, 0.5); a zero scale counts
		// as 1.
		float texWidth = texture.width / baseTexWidth * localScale.x;
		float texHeight = texture.height / baseTexHeight * localScale.z;

		localScale.x = texWidth;
		localScale.z = texHeight;
		
		gameObject.transform.localScale = localScale;
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
