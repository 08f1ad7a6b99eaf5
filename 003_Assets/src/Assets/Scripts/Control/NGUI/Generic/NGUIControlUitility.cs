using UnityEngine;

public class NGUIControlUitility : MonoBehaviour {

	public static Color EmptyColor {
		get {
			return new Color(0, 0, 0, 0);
		}
	}

	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}

	/// <summary>
	/// Parses "RRGGBB" or "RRGGBBAA" hex with no leading '#'. It returns false for null or for
	/// lengths outside 6..8. On any failure the result stays fully transparent black.
	/// </summary>
	public static bool ToColor32(string HexValueColor, out Color32 color32) {
		color32 = EmptyColor;
		if (HexValueColor == null || HexValueColor.Length < 6 || HexValueColor.Length > 8) {
			return false;
		}
		
		if (!byte.TryParse(HexValueColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out color32.r)) {
			return false;
		}
		
		if (!byte.TryParse(HexValueColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out color32.g)) {
			return false;
		}
		
		if (!byte.TryParse(HexValueColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out color32.b)) {
			return false;
		}
		
		// A 7-character string parses only its first six digits. An unparsable alpha pair falls
		// back to opaque rather than failing.
		if (HexValueColor.Length == 8) {
			if (!byte.TryParse(HexValueColor.Substring(6, 2), System.Globalization.NumberStyles.HexNumber, null, out color32.a)) {
				color32.a = 0xff;
			}
		} else {
			color32.a = 0xff;
		}
		
		return true;
	}

	/// <summary>
	/// Unloads the atlas.
	/// </summary>
	/// <param name='atlas'>
	/// Atlas.
	/// </param>
	public static void UnLoadAtlas(ref UIAtlas atlas) {
		if (atlas == null) {
			return;
		}
		// The material is read before the reference is cleared, because the texture is unloaded
		// through it afterwards.
		Material tempMat = atlas.spriteMaterial;
		atlas.replacement = null;
		// Clears the caller's variable through ref, so the caller never keeps a handle to the
		// unloaded atlas.
		atlas = null;
		Resources.UnloadAsset(tempMat.mainTexture);
		Resources.UnloadAsset(tempMat);
	}
	
	/// <summary>
	/// Unloads the font.
	/// </summary>
	/// <param name='font'>
	/// Font.
	/// </param>
	public static void UnLoadFont(ref UIFont font) {
		if (font == null) {
			return;
		}
		Material tempMat = font.material;
		font.replacement = null;
		// Same order as UnLoadAtlas: take the material, drop the caller's reference, then unload
		// texture and material.
		font = null;
		Resources.UnloadAsset(tempMat.mainTexture);
		Resources.UnloadAsset(tempMat);
	}
	
	/// <summary>
	/// Changes the color of the u ilabel.
	/// </summary>
	/// <param name='label'>
	/// Label.
	/// </param>
	/// <param name='color'>
	/// Color.
	/// </param>
	public static void ChangeUILabelColor(UILabel label, string color) {
		Color32 c32;
		// The parse result is ignored. A bad string still applies the transparent fallback colour.
		NGUIControlUitility.ToColor32(color, out c32);

		if (label) {
			label.color = c32;
		}
	}
	
	/// <summary>
	/// Changes the color of the u ilabel.
	/// </summary>
	/// <param name='label'>
	/// Label.
	/// </param>
	/// <param name='color'>
	/// Color.
	/// </param>
	public static void ChangeUILabelColor(UILabel label, Color color) {

		if (label) {
			label.color = color;
		}
	}
	
	/// <summary>
	/// Changes the color of the u ilabel.
	/// </summary>
	/// <param name='label'>
	/// Label.
	/// </param>
	/// <param name='color'>
	/// Color.
	/// </param>
	public static void ChangeUILabelColor(UILabel label, Color32 color) {

		if (label) {
			label.color = color;
		}
	}
}
