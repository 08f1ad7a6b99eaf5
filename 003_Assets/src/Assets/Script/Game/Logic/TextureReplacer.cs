using UnityEngine;

/// <summary>
/// Swaps the listed textures on this object's renderers, matched by name, when the language is
/// zh-Hans.
/// </summary>
public class TextureReplacer : MonoBehaviour
{
    public Texture[] texs;
		// Use this for initialization
		void Start ()
		{
		
				Localize.Inst ().TextureReplacer (texs, gameObject);
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
}
