/// <summary>
/// Grid datum point: Left is 0, Center is 1, Right is 2.
/// </summary>
public enum GridDatumPoint 
{
	Left,
	Center,
	Right,
}
