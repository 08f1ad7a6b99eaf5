/*
 * Lays out the children in index order as a grid of CellWidth by CellHeight cells when
 * RepositionNow is set, which Update clears before calling Reposition.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class PureUIGrid : MonoBehaviour
{
	public enum ArrangeType
	{
		Horizontal,
		Vertical
	}
	
	public ArrangeType Arrangement;
	public float CellWidth = 100;
    public float CellHeight = 100;
    public int Maximum = 0;
	public bool RepositionNow = false;

	/// <summary>
	/// Starts this instance.
	/// </summary>
	private void Start()
	{}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if (RepositionNow)
		{
			RepositionNow = false;
			Reposition();
		}
	}
	
	void Reposition()
	{
		Transform t = transform;
        Transform child;
		int children = transform.childCount;
		int x = 0;
		int y = 0;
		int meet = 0;
		int row = 0;
		
		for (int i = 0; i < children; i++)
		{
			child = t.GetChild(i);

			float z = child.localPosition.z;
			child.localPosition = new Vector3(CellWidth * x, -CellHeight * y, z);
			meet += 1;
			
            // A positive Maximum wraps after that many cells; zero keeps one line. Horizontal with
            // Maximum 3 puts five children at cells (0,0), (1,0), (2,0), (0,1), (1,1), with y
            // drawn downward.
            if (meet >= Maximum && Maximum > 0)
			{
				meet = 0;
				row++;
			}

			if (Arrangement == ArrangeType.Horizontal)
			{
				x = meet;
                y = row;
			}
			else
			{
                y = meet;
				x = row;			
			}
		} 
	}
}
