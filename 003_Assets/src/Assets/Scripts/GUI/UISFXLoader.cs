/// <summary>
/// Holds a static array of sixteen name strings, and its OnDestroy hands this instance to
/// MRelease.ClearAllObjectPoint.
/// </summary>
public class UISFXLoader {
	
	/// <summary>
	/// Being static and public, this one array is shared across all instances and any code may
	/// replace its entries.
	/// </summary>
	static public string[] sfxName = new string[] {
	 "cat_01_2",
	 "cat_02_2",
     "cat_03_2",
	 "ui_jewelsin03",
	 "ui_lvup01",
	 "ui_boxlight37",
	 "ui_boxlight37_2",
	 "ui_boxlight37_3",
	 "care_change1",
	 "care_change2",
	 "care_change3",
	 "care_change4",
	 "care_change5" ,
	 "ui_showcat1",
	 "ui_showcat2",
	 "ui_showcat3" };

	void Start () {
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
}
