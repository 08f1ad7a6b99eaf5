/*
 * Chooses language-specific UI assets from a stored language code. Inst lazily instantiates a
 * Localize prefab that survives scene loads and has it load the LocalizeResource prefab for the
 * language. The other methods then swap fonts, textures, sprites and table file names on objects
 * passed in by callers. The language is fetched from ServerInterface on first use and cached.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class Localize : MonoBehaviour
{
		private static Localize m_inst;
		public LocalizeResource resource;
		private string storedLanguage;
		/// <summary>
		/// Read once from ServerInterface and cached; every later language check compares against
		/// this value.
		/// </summary>
		public string StoredLanguage {
				get {
						if (storedLanguage == null) {
								storedLanguage = ServerInterface.GetLanguage ();
						}
						return storedLanguage;
				}
		}
		public static Localize Inst ()
		{
				if (m_inst == null) {
			
						GameObject master = Instantiate (Resources.Load ("Localization/Localize")) as GameObject;
						DontDestroyOnLoad (master);
						// m_inst is assigned before LoadResource, so the Inst calls inside
						// LoadResource, and inside the LocalizeResource Awake that its Instantiate
						// triggers, return this same object instead of creating another.
						m_inst = master.GetComponent<Localize> ();
						m_inst.LoadResource ();
				}
		
				return m_inst;
		}
	
		public void LoadResource ()
		{
				// "zh-Hans" loads the simplified Chinese resources; any code other than "zh-Hans"
				// and "zh-Hant" falls back to English.
				if (Localize.Inst ().StoredLanguage == "zh-Hans") {
						GameObject go = Instantiate (Resources.Load ("Localization/simpleChinese/zhHans")) as GameObject;
						resource = go.GetComponent<LocalizeResource> ();
						DontDestroyOnLoad (resource);
				} else if (Localize.Inst ().StoredLanguage == "zh-Hant") {
			
				} else {
						GameObject go = Instantiate (Resources.Load ("Localization/English/English")) as GameObject;
						resource = go.GetComponent<LocalizeResource> ();
						DontDestroyOnLoad (resource);
				}
				print ("LoadResource() +++++" + Localize.Inst ().StoredLanguage);
		}
	
		public void SetFont(GameObject uiRoot)
		{
				if (Localize.Inst ().StoredLanguage == "zh-Hans") {
						// Includes inactive labels; only labels whose current font is named
						// MainFont36 are switched, and only for zh-Hans.
						var labels = uiRoot.GetComponentsInChildren<UILabel>(true);
						foreach (var l in labels) {
								if (l.font != null) {
										if (l.font.name == "MainFont36") {
												l.font = resource.font;
										}
								}
						}
				} else if (Localize.Inst ().StoredLanguage == "zh-Hant") {
			
				}
		}
		public void TextureReplacer (Texture[] texs, GameObject ReplacedObject)
		{
				if (Localize.Inst ().StoredLanguage == "zh-Hans") {
						var renderers = ReplacedObject.GetComponentsInChildren<Renderer> (true);
						foreach (var r in renderers) {
								foreach (var t in texs) {
										// Matches by texture name; the first listed texture with
										// the same name is replaced by the resource's texture of
										// that name. Reading r.material gives each renderer its
										// own material instance.
										if (r.material.mainTexture.name == t.name) {
												r.material.mainTexture = resource.GetTexture (t.name);
												break;
										}
								}
						}
				} else if (Localize.Inst ().StoredLanguage == "zh-Hant") {
			
				}
		}
		public void AtlasReplacer (string SpriteName, GameObject ReplacedObject)
		{
				if (Localize.Inst ().StoredLanguage == "zh-Hans") {
						UISprite sprite = ReplacedObject.GetComponent<UISprite> ();
						// Both zh-Hans and the default branch point the sprite at the loaded
						// resource's atlas and set its sprite name.
						sprite.atlas = resource.uiAtlas;
						sprite.spriteName = SpriteName;
				} else if (Localize.Inst ().StoredLanguage == "zh-Hant") {

				} else {
						UISprite sprite = ReplacedObject.GetComponent<UISprite> ();
						sprite.atlas = resource.uiAtlas;
						sprite.spriteName = SpriteName;
				}
		}
		public bool UseDynamicFont ()
		{
				if (Localize.Inst ().StoredLanguage == "zh-Hans") {
						return true;
				} else {
						return false;
				}
		}
		void OnDestroy ()
		{
				MRelease.ClearAllObjectPoint (this);
		}
		public string GetTableFileName (string filename)
		{
				if (Localize.Inst ().StoredLanguage == "zh-Hans") {
						// Maps a base table name to its language-tagged name through the resource,
						// e.g. "Novice.tab" to "Novice_cn.tab" for zh-Hans.
						return resource.GetUITable (filename);
				} else if (Localize.Inst ().StoredLanguage == "zh-Hant") {
			
				} else {
						return resource.GetUITable (filename);
				}
				return filename;
		}
		public static string GetLanguageSubFilenameTag ()
		{
				print ("language =====  GetLanguageSubFilenameTag()" + Localize.Inst ().StoredLanguage);

				// Suffix for language-specific file names: "_cn" for zh-Hans, empty for zh-Hant,
				// "_en" for anything else. Calling it creates the singleton if needed.
				if (Localize.Inst ().StoredLanguage == "zh-Hans") {
						return "_cn";
				} else if (Localize.Inst ().StoredLanguage == "zh-Hant") {
						return string.Empty;
				}
				return "_en";
		}
		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
}
