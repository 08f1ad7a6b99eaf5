/*
 * Decides, at most once per level-up, whether to offer the app rating dialog, and opens that
 * dialog. On the rating callback it records per account that the player rated and requests the
 * promotion gift. Instance creates its own GameObject on first use.
 */
using UnityEngine;

internal class AppRater : MonoBehaviour
{
	public static bool CheckRated(int playerLevel)
	{
		string keyStr = string.Empty;
		keyStr = UIPlayerManager.Instance.SelfData.AccountID + RewardedKey;

		if (PlayerPrefs.HasKey (AppRater_Opened))
			return true;
		// A missing key reads as 0, so the first check at any positive level returns false. The
		// value -100 marks an account that already rated.
		int lastLevel = PlayerPrefs.GetInt (keyStr);

		if (lastLevel == -100 || lastLevel >= playerLevel)
			return true;

		// Storing the level makes a repeat call at the same level return true: with 5 stored,
		// level 6 returns false once and then true.
		PlayerPrefs.SetInt (keyStr, playerLevel);
		return false;
	}

	private static AppRater m_Inst = null;

	void Awake()
	{
		m_Inst = this;
		gameObject.name = "_AppRater";
	}

	static string RewardedKey = "AppRater_Rewarded";
	static string AppRater_Opened = "AppRater_Opened";

	void OnDestroy() 
	{
		MRelease.ClearAllObjectPoint( this );
	}

	public void RateApp()
	{
		ServerInterface.RateOpenDialog (Game.StaticData.Instance.FindString (912), Game.StaticData.Instance.FindString (913), Game.StaticData.Instance.FindString (914), Game.StaticData.Instance.FindString (915));
	}

	void RateCallback ()
	{
		string keyStr = string.Empty;
		keyStr = UIPlayerManager.Instance.SelfData.AccountID + RewardedKey;

		ServerInterface.MessageBox (Game.StaticData.Instance.FindString (912), Game.StaticData.Instance.FindString (916));
		PlayerPrefs.SetInt (keyStr, -100);
		ServerAssist.Instance.SendPromotionGiftRequest ("IOSAppStore");

		PlayerPrefs.SetInt (AppRater_Opened, 999);
	}

	public static AppRater Instance
	{
		get
		{
			if(m_Inst == null)
			{
				GameObject obj = new GameObject();

				// AddComponent runs Awake immediately, which sets m_Inst before it is returned.
				obj.AddComponent(typeof(AppRater));
			}
			return m_Inst;
		}
	}
}
