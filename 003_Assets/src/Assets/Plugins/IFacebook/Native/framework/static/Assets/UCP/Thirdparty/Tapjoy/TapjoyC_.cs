using System.ComponentModel;
#if UNITY_IPHONE
#endif
using UnityEngine;

public enum TapjoyDisplayAdSize
{
	[Description ("320x50")]
	SIZE_320X50,
	[Description ("640x100")]
	SIZE_640X100,
	[Description ("768x90")]
	SIZE_768X90,
}

public enum TapjoyViewType
{
	OFFERWALL,
	FULL_SCREEN_AD,
	DAILY_REWARD_AD,
	VIDEO_AD,
}

/// <summary>
/// Tapjoy interface to receive event callback.
/// </summary>
public interface ITapjoyEvent
{
	void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);
	void SendEventFailed(TapjoyEvent tapjoyEvent, string error);
}

/// <summary>
/// Tapjoy virtual good attribute struct.
/// </summary>
public struct TapjoyVirtualGoodAttribute
{
	public string type;
	public string value;
}
