/*
 * Holds one language's font, textures and atlas, and on Awake builds lookups from texture name to
 * texture and from base table file name to its language-tagged file name.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizeResource : MonoBehaviour
{
		public UIFont font;
		public Texture[] textures;
		public UIAtlas uiAtlas;

		private string[] UITableNames = {
				"UI_content.tab",
		"Announcement.tab",
		"Novice.tab",
		"HelperTitle.tab",
		"HelperContent.tab",
		"GRLoading.tab",
		"noGRLoading.tab",
		"GameTips_content.tab",
        "OfflineContent",
		"Getting.tab",
	};
		private Dictionary<string, string> UITableName = new Dictionary<string, string> ();
		private Dictionary<string, Texture> TexturesDic = new Dictionary<string, Texture> ();
		
	
	 	private void Awake ()
		{
				foreach (Texture t in textures) {
						// Texture names must be unique; Dictionary.Add throws on a duplicate.
						TexturesDic.Add (t.name, t);
				}
				foreach (string name in UITableNames) {
						int index = name.IndexOf (".");
						if (index > -1) {
								// Inserts the tag before the extension: "GRLoading.tab" becomes
								// "GRLoading_en.tab" under English.
								UITableName.Add (name, name.Substring (0, index) + Localize.GetLanguageSubFilenameTag () + name.Substring (index));
						} else {
								// Names with no dot get the tag appended, so "OfflineContent"
								// becomes "OfflineContent_cn" for zh-Hans.
								UITableName.Add (name, name + Localize.GetLanguageSubFilenameTag ());
						}
				}
		}

		public string GetUITable (string filename)
		{
                print (filename);
                // Only names from UITableNames are keys; any other name throws
                // KeyNotFoundException.
                return UITableName[filename];
		}
		public Texture GetTexture (string name)
		{
				return TexturesDic [name];
		}
		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		void OnDestroy ()
		{
				MRelease.ClearAllObjectPoint (this);
		}
}
