using UnityEngine;

/// <summary>
/// Swaps the label fonts under this object through the Localize singleton. The first call creates
/// that singleton.
/// </summary>
public class FontReplacer : MonoBehaviour
{
		// Use this for initialization
		void Start ()
		{
				Localize.Inst().SetFont(this.gameObject);
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
}
