using UnityEngine;

/// <summary>
/// Base localization source. It holds no table, so every lookup misses and falls back to the key's
/// digits.
/// </summary>
public class NGUIControlLocalization : MonoBehaviour {
	
	/// <summary>
	/// The current language.
	/// </summary>
	protected string mLanguage = string.Empty;

	public string CurrentLanguage {
		get {
			return mLanguage;
		}
	}

	/// <summary>
	/// Try to retrieve the localized value for the specified key.
	/// </summary>
	public virtual bool TryGet (int Key, ref string Value) {
		// On a miss the caller still gets a printable value. For example, key 42 gives "42" and
		// returns false.
		Value = Key.ToString();
		return false;
	}


	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
}
