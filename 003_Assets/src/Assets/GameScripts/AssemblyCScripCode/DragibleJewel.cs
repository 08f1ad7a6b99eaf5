using UnityEngine;

// Drag handler of a board jewel (NGUI OnPress/OnDrag messages): a pressed jewel is lifted by (xOff, yOff) in the
// board's local space and then follows the finger; JewelBoard.GetSwapJewel takes the lift off again to find the
// cell under the finger. Picking up and dropping are Jewel.JewelOnClick / Jewel.JewelOnRealse.
public class DragibleJewel : MonoBehaviour
{
	public static float xOff = 0f;
	public static float yOff = 0f;

	private bool m_bPressed = false;

	public void OnPress(bool isPressed)
	{
		if (isPressed == m_bPressed || (isPressed && !enabled))
			return;
		m_bPressed = isPressed;
		if (isPressed)
			transform.localPosition += new Vector3(xOff, yOff, 0f);
	}

	void OnDrag(Vector2 delta)
	{
		if (!enabled || !m_bPressed)
			return;
		// NGUI's UI camera shows the screen height as 2 world units
		Vector3 worldDelta = new Vector3(delta.x, delta.y, 0f) * (2f / Screen.height);
		transform.localPosition = transform.parent.InverseTransformPoint(transform.position + worldDelta);
	}
}
