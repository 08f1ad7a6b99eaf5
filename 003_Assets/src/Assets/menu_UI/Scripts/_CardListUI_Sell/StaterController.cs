/*
 * Drives the marker overlays of a card slot: a counter icon with a label, a pulsing New icon and a
 * Valuable icon, each shown or hidden by enabling its UISprite or UILabel while the objects stay
 * active. ShowStater picks one marker by StaterType, and the hide methods clear all four, only
 * New, or only the counter pair, so callers combine them to switch markers.
 */
using UnityEngine;

public class StaterController : MonoBehaviour {

	public GameObject StaterIcon;
	public GameObject StaterLabel;
    public GameObject newIcon;
    public GameObject valueableIcon;

	// Use this for initialization
	void Start () {
	
	}
	//========================================
	public void ShowStater(StaterType type, string label)
    {
        // StaterType values other than New, Valueable and Count do nothing.
        switch (type)
        {
            case StaterType.New:
                {
                    UISprite spriteNew = newIcon.GetComponent<UISprite>();
                    spriteNew.enabled = true;
                    // Reuses an existing TweenColor or adds one on first use, then ping-pongs
                    // between opaque white and fully transparent over 0.7 s; Reset before Play
                    // restarts the pulse from the start on every call.
                    TweenColor tween_component = newIcon.GetComponent<TweenColor>();
                    if (tween_component == null)
                        tween_component = newIcon.AddComponent<TweenColor>();

                    tween_component.method = UITweener.Method.EaseInOut;
                    tween_component.style = UITweener.Style.PingPong;
                    tween_component.duration = 0.7f;
                    tween_component.from = Color.white;
                    tween_component.to = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                    tween_component.Reset();
                    tween_component.Play(true);
                }
                break;
            case StaterType.Valueable:
                {
                    UISprite valuableSprite = valueableIcon.GetComponent<UISprite>();
                    valuableSprite.enabled = true;
                }
                break;
            case StaterType.Count:
                {
                    // Count shows the counter icon and writes the label text, with null becoming
                    // empty.
                    ShowIcon();
                    ShowLabel(label);
                }
                break;
        }		
	}
	//========================================
	private void ShowIcon()
	{
        UISprite icon = StaterIcon.GetComponent<UISprite>();
        icon.enabled = true;
	}
    //========================================
    private void ShowLabel(string LabelInfo)
	{
		if (LabelInfo == null)
			LabelInfo = string.Empty;
		
        UILabel label = StaterLabel.GetComponent<UILabel>();
		label.enabled = true;
		label.text = LabelInfo;
	}
    //========================================
    private void HideIcon()
	{
        UISprite icon = StaterIcon.GetComponent<UISprite>();
        icon.enabled = false;
	}
    //========================================
    private void HideLabel()
    {
        UILabel label = StaterLabel.GetComponent<UILabel>();
        label.enabled = false;
	}
	//========================================
	public void HideAllStater()
	{
        // Dereferences all four references, so each must be assigned.
        UISprite icon = StaterIcon.GetComponent<UISprite>();
        icon.enabled = false;
        UILabel label = StaterLabel.GetComponent<UILabel>();
        label.enabled = false;
        UISprite newicon = newIcon.GetComponent<UISprite>();
        newicon.enabled = false;
        UISprite valuableIcon = this.valueableIcon.GetComponent<UISprite>();
        valuableIcon.enabled = false;
	}
    public void HideNewStater()
    {
        UISprite newicon = newIcon.GetComponent<UISprite>();
        newicon.enabled = false;
    }
    public void HideCounterStater()
    {
        UISprite icon = StaterIcon.GetComponent<UISprite>();
        icon.enabled = false;
        UILabel label = StaterLabel.GetComponent<UILabel>();
        label.enabled = false;
    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
}
