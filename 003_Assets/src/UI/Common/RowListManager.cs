/*
 * Fills a grid with copies of a prefab. Setting RandomItemSet makes the next Update clear the list
 * and add a random number of children, and the grid repositions them.
 */
using UnityEngine;
using System.Collections;

public class RowListManager : MonoBehaviour {
	public GameObject 		ItemReference;
	public GameObject 		RowGrid;
	
	public bool 			RandomItemSet;
	
	public ArrayList		Items;
	
	// Use this for initialization
	void Start () {
		Items = new ArrayList ();
	}
	
	// Update is called once per frame
	void Update () {
		if (RandomItemSet) 
		{
			RandomItemSet = false;
			RandomItem ();
		}
	}
	
	private void AddItem () 
	{
		if(ItemReference == null)
		{
			return;
		}
		GameObject item = NGUITools.AddChild (RowGrid, ItemReference); 
		
		// Each name is the list count before the add, so names run 0, 1, 2… and start again at 0
		// after ClearItems.
		item.name = Items.Count.ToString ();
		
		Items.Add (item);
		
		UIGrid tmpGrid = RowGrid.GetComponent<UIGrid> ();
		tmpGrid.Reposition ();
	}
	
	private void RandomItem () 
	{
		ClearItems ();
		
		// The integer overload of Random.Range excludes its maximum, so count is from 4 to 14.
		int count = Random.Range (4, 15);
		
		for (int i = 0; i < count; ++i) {
			
			AddItem ();
		}
		
		UIGrid tmpGrid = RowGrid.GetComponent<UIGrid> ();
		tmpGrid.Reposition ();
	}
	
	
	
	private void ClearItems () 
	{
		foreach (GameObject item in Items) {
			
			Destroy (item);
		}
		
		Items.Clear ();
	}
	
	void OnDestroy ()
	{
		MRelease.ClearAllObjectPoint(this);
    }
}
