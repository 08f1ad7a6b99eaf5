using UnityEngine;

// Buy-gold page opened inside the battle when the gold for a revival is short (GameResultScreen);
// its back button calls OnBackFN (back to the revival choice) and closes the page.
public class BattleGoldList : MonoBehaviour
{
	public delegate void OnBack();
	public OnBack OnBackFN = null;

	// back button (UIButtonMessage)
	void OnBackClick()
	{
		if (OnBackFN != null)
			OnBackFN();
		Destroy(gameObject);
	}
}
