/*
 * Pins its GameObject's local position to one of nine anchor points of a PureUICamera's pixel
 * area. Start fills a table of unit offsets, and each Update scales the offset for the chosen
 * Alignment by half the camera's pixel width and height, then writes the result only when it
 * differs from the current position.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class PureUIAnchor : MonoBehaviour
{
	public PureUICamera PUICamera;
	public float depth;
	public PureUIAnchorType Alignment = PureUIAnchorType.Center;
	/// <summary>
	/// Indexed by the PureUIAnchorType value, so the enum order must match the order Start fills
	/// the slots in: rows top to bottom, columns left to right.
	/// </summary>
	private Vector3[] AnchorPosition = new Vector3[9];
	
	public enum PureUIAnchorType
	{
		TopLeft,
		TopMiddle,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		BottomMiddle,
		BottomRight
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake() {}
	
	/// <summary>
	/// Starts this instance.
	/// </summary>
	private void Start()
	{
		AnchorPosition[0] = new Vector3(-1.0f, 1.0f, 0.0f);
		AnchorPosition[1] = new Vector3(0.0f, 1.0f, 0.0f);
		AnchorPosition[2] = new Vector3(1.0f, 1.0f, 0.0f);
		AnchorPosition[3] = new Vector3(-1.0f, 0.0f, 0.0f);
		AnchorPosition[4] = new Vector3(0.0f, 0.0f, 0.0f);
		AnchorPosition[5] = new Vector3(1.0f, 0.0f, 0.0f);
		AnchorPosition[6] = new Vector3(-1.0f, -1.0f, 0.0f);
		AnchorPosition[7] = new Vector3(0.0f, -1.0f, 0.0f);
		AnchorPosition[8] = new Vector3(1.0f, -1.0f, 0.0f);
	}
		
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update ()
	{
		float Width = PUICamera.Width / 2;
		float Height = PUICamera.Height / 2;
		Vector3 AnchorPos = AnchorPosition[(int)Alignment];
		AnchorPos.x = AnchorPos.x * Width;
		AnchorPos.y = AnchorPos.y * Height;
		// Example: for an 800x600 camera and TopRight, the offset (1, 1) becomes (400, 300), and
		// depth 0.5 gives z 300.
		AnchorPos.z = depth * PUICamera.Height;
		
		Vector3 pos = transform.localPosition;
		if (!Mathf.Approximately(AnchorPos.x,pos.x) ||
			!Mathf.Approximately(AnchorPos.y,pos.y) ||
			!Mathf.Approximately(AnchorPos.z,pos.z))
		{
			transform.localPosition = AnchorPos;
		}
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
}
