/*
 * Static lookup tables that map item and attachment slots to icon name strings.
 */
using UnityEngine;

public class UIItemRelatedData {
    public UIItemRelatedData() { }
    public enum ItemIconID
	{
	    None = 0,
	    Lightness_Pad = 1,
	    Water_Pad = 2,
        Fire_Pad = 3,
        Wood_Pad = 4,
        Dark_Pad =5,
        Lightness_Crystal = 6,
        Water_Crystal = 7,
        Fire_Crystal = 8,
        Wood_Crystal = 9,
        Dark_Crystal =10,
        Fish1=11,
        Fish2=12,
        NineFace1 = 13,
        NineFace2 = 14,
        NineFace3 = 15,
        NineFace4 = 16,
        Bell1 = 17,
        Bell2 = 18,
        Bell3 = 19,
        Box1 = 20,
        Box2 = 21,
        Box3 = 22,
    }
    /// <summary>
    /// Seven entries, and only indices 2 to 5 hold names.
    /// </summary>
    public static string[] AttachmentIconName = new string[]
    {
        string.Empty,
        string.Empty,
        "900731", //Soul
        "900721", //Attack 
        "900711", //Def
        "900741", //Support
        string.Empty,
    };
	
	/// <summary>
	/// Has 23 entries lined up with ItemIconID: entry 0 belongs to None and entry n to enum value
	/// n, so (int)ItemIconID.Fish1, which is 11, picks the twelfth string. Adding an enum member
	/// requires a new entry at the matching position here.
	/// </summary>
	public static string[] ItemIconName = new string[]
    {
        string.Empty,
        "900111", //Pad明
        "900121", //Pad水
        "900131", //Pad火
        "900141", //Pad木
        "900141", //Pad暗
        "900211", //Lightness_Crystal
        "900221", //Water_Crystal
        "900231", //Fire_Crystal
        "900241", //Wood_Crystal
        "900251", //Dark_Crystal
        "900311", //Fish1
        "900321", //Fish2
        "900411", //899nine1
        "900421", //899nine2
        "900431", //899nine3
        "900441", //899nine4
        "900511",  //899bell1
        "900521",  //899bell2
        "900531",  //899bell3
        "900611",	//box
        "900621",	//box
        "900631",	//box		
    };
}
