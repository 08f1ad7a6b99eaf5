/*
 * Periodically shows a random texture from ChangeTextures on the sibling UITexture, then restores
 * BaseTexture after ChangeDuration seconds.
 */
using System;
using UnityEngine;

public class TextureChanger : MonoBehaviour
{
		public Texture BaseTexture;
	    public Texture[] ChangeTextures;
	    public float ChangeDuration = 0.2f;
		public float randomTime = 2.0f;
	
		private float currentTime;
		
	
		// Use this for initialization
		void Start ()
		{
				GetComponent<UITexture> ().mainTexture = BaseTexture;
		}
		void changeBack()
		{
				GetComponent<UITexture> ().mainTexture = BaseTexture;
		}
		// Update is called once per frame
		void Update ()
		{
				currentTime += Time.deltaTime;
				// randomTime acts as a fixed interval: with the defaults, a 0.2 s flash occurs
				// about every 2 s.
				if (currentTime > randomTime) {
						currentTime = 0.0f;
						// Integer Range excludes the upper bound, so index covers every texture,
						// and ChangeTextures needs at least one entry.
						int index = UnityEngine.Random.Range (0, ChangeTextures.Length);
						GetComponent<UITexture> ().mainTexture = ChangeTextures [index];
		
						Invoke ("changeBack", ChangeDuration);
				}
		}
	
		void OnDestroy()
	    {
		  MRelease.ClearAllObjectPoint(this);
	    }
}
