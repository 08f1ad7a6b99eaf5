/*
 * Shows an NGUI label's text through CUICommon's dynamic-font textures in OnGUI, hiding the
 * UILabel, whenever Localize reports that dynamic fonts are in use. When an input is attached and
 * its text is empty, the label itself stays visible instead.
 */
using UnityEngine;

public class DynamicFontReplacer : MonoBehaviour {
    UILabel label;
    public UIInput input;
    public int FontSize = 24;
    public Color color = new Color(1f, 1f, 1f);
    public Vector2 Offset = new Vector2(0, 0);
    public TextAnchor textAlign = TextAnchor.MiddleCenter;
    // Use this for initialization
    void Start () {
        label = this.GetComponent<UILabel>();
	}

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    void OnGUI()
    {
        if (this.gameObject.active && Localize.Inst().UseDynamicFont())
        {
            Vector3 p = transform.position;
            // Treats the world position as ranging from -1 to 1 and converts it to top-down screen
            // pixels. For example, (0, 0) maps to the screen centre.
            p = new Vector3(1 + p.x, 1 - p.y, 0);
            p = new Vector3(p.x * Screen.width * 0.5f, p.y * Screen.height * 0.5f, 1);

            if (input != null)
            {
                if (input.text == string.Empty)
                {
                    label.enabled = true;
                }
                else
                {
                    label.enabled = false;
                    // Draws into a 128x32 box centred on that point, shifted by Offset.
                    CUICommon.DrawLabelWithDynamicFont(new Rect((int)p.x - 64 + Offset.x, p.y - 16 + Offset.y, 128, 32), label.text, "Arial", FontSize, textAlign, color);
                }
            }
            else
            {
                label.enabled = false;
                CUICommon.DrawLabelWithDynamicFont(new Rect((int)p.x - 64 + Offset.x, p.y - 16 + Offset.y, 128, 32), label.text, "Arial", FontSize, textAlign, color);
            }
        }
    }
}
