/*
 * Dresses an HPBar as an element-colored bar with an icon, resizes its slider parts to a given
 * size, and, as the bar's HPdelegate, hides the bar on OnHPToZero when Auto_Disappear is set.
 */
using UnityEngine;

public class HPBarPresent : MonoBehaviour, HPBar.HPdelegate {
	
	public Element _element;
	
	public Texture[] barTextures;
	public Texture[] iconTextures;


	public Element element{
		set{
			
			// Element values start at 1: value 1 takes its sprite names from the first bar texture
			// and the first icon texture.
			hpbar.gameObject.GetComponent<UISlider>().foreground.gameObject.GetComponent<UISlicedSprite>().spriteName = barTextures[(int)value - 1].name;
			icon.spriteName = iconTextures[(int)value - 1].name;
		}
	}
	private Vector2 _m_HPSize = Vector2.zero;
	public Vector2 HPSize{
		get{
			return _m_HPSize;
		}
		set{
			_m_HPSize = value;
			// The fill area is the size less a 10 by 6 border, so (200, 20) gives (190, 14).
			hpbar.gameObject.GetComponent<UISlider>().fullSize = _m_HPSize - new Vector2(10.0f, 6.0f);
			// Read before the loop rescales the sliced sprites and written back after it, so Frame
			// keeps its y scale even if it is one of them.
			float ParentLocalScaleY = Frame.transform.localScale.y;

			foreach( UISlicedSprite us in hpbar.gameObject.GetComponentsInChildren<UISlicedSprite>())
			{
				us.gameObject.transform.localScale = new Vector3(_m_HPSize.x, _m_HPSize.y, 1.0f);
			}
			Vector3 cl = BackGround.transform.localPosition;
			// The move is relative, so every assignment of HPSize shifts ForeGround another 3
			// units right.
			ForeGround.transform.localPosition += new Vector3(3.0f, 0.0f ,0.0f);
			BackGround.transform.localPosition = new Vector3(_m_HPSize.x *0.5f, cl.y, cl.z);
			Frame.transform.localPosition = new Vector3(_m_HPSize.x *0.5f, cl.y, cl.z);	
			Frame.transform.localScale = new Vector3(Frame.transform.localScale.x, ParentLocalScaleY,  1.0f);
		}
	}
	
	public bool Auto_Disappear = true;	//如果為真 HP為0時將自動隱藏
	
	public UISlicedSprite icon;
	public static bool bShowIcon = true;
	public HPBar hpbar;
	public GameObject ForeGround;
	public GameObject BackGround;
	public GameObject Frame;

	public UITexture bossIcon;

	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy(){
        MRelease.ClearAllObjectPoint(this);
	}
	
	public void OnHPToZero () {
		if (Auto_Disappear)
		hpbar.gameObject.SetActiveRecursively(false);
	}
	
	public void OnHPchangeComplete(float Value){}
	
	
	public void OnMaxHPChange (float Value) {
	}

	public void EnableBossIcon(bool enable) {
		bossIcon.enabled = enable;
	}
}
