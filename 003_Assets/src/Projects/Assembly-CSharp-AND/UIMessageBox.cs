/*
 * Fills and animates a modal message box from a UIMessageBoxInfo. ShowMesageBox writes the texts,
 * picks a single-button or OK/Cancel layout, and scales the box in from zero. Each button handler
 * reverses that scale tween, waits durationTween, calls the matching delegate if set, then
 * destroys the box. When the "msjhbd" asset is absent the texts are blanked and the no-network
 * pictures shown instead. Disabling the box also destroys it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 控制訊息視窗的載入
/// </summary>



public class UIMessageBoxInfo {
	/// <summary>
	/// true shows only the single button labelled singleBthstring; false shows OK and Cancel with
	/// their own strings.
	/// </summary>
	public bool isSingle = false;
	public string title = string.Empty;
	public string inforation = string.Empty;
	public string chechInfo = string.Empty;
	public string warningInfo = string.Empty;
	public string okBthstring = string.Empty;
	public string cancelBtnstring = string.Empty;
	public string singleBthstring = string.Empty;
}
public class UIMessageBox : MonoBehaviour {
	public GameObject no_network_Pic;
	public GameObject no_network_Pic_word;
	public GameObject no_network_ok_label;
	public GameObject titleLabel;
	public GameObject infomationLabel;
	public GameObject checkInfoLabel;
	public GameObject warningInfoLabel;
	public GameObject singleButton;
	public GameObject singleLabel;
	public GameObject singleLabelShadow;
	public GameObject okButton;
	public GameObject okLabel;
	public GameObject okLabelShadow;
	public GameObject cancelButton;
	public GameObject cancelLabel;
	public GameObject cancelLabelShadow;
	
	public GameObject tweenObject;
	
	//event control
	public Object Handler;
	/// <summary>
	/// Run after the close animation and before the box is destroyed; null means just close.
	/// </summary>
	public CallBackDelegate OKFunction;
	public CallBackDelegate CancelFunction;
	public CallBackDelegate SingleBtnFunction;


	public delegate void CallBackDelegate();
	public delegate void OnCancel();
	public delegate void OnOk();
	public delegate void OnSingleBtn();

	/// <summary>
	/// Used both as the open tween length and as the close wait, so callbacks fire once the shrink
	/// has finished.
	/// </summary>
	private float durationTween = 0.2f;
	
	void Start () {
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);	
	}
	
	
	/// <summary>
	/// Unassigned labels are skipped; texts are written before the asset check so that check can
	/// overwrite them.
	/// </summary>
	public void ShowMesageBox(UIMessageBoxInfo boxInfo){
		
		if(titleLabel != null){
			titleLabel.GetComponent<UILabel>().text = boxInfo.title;
		}
		if(infomationLabel != null){
			infomationLabel.GetComponent<UILabel>().text = boxInfo.inforation;
		}
		if(checkInfoLabel != null){
			checkInfoLabel.GetComponent<UILabel>().text = boxInfo.chechInfo;
		}
		if(warningInfoLabel != null){
			warningInfoLabel.GetComponent<UILabel>().text = boxInfo.warningInfo;
		}
		if(AssetModel.Instance.IsAssetExisted("msjhbd") == false)
		{
			if(titleLabel != null){
				titleLabel.GetComponent<UILabel>().text = string.Empty;
			}
			if(infomationLabel != null){
				infomationLabel.GetComponent<UILabel>().text = string.Empty;
			}
			if(checkInfoLabel != null){
				checkInfoLabel.GetComponent<UILabel>().text = string.Empty;
			}
			if(warningInfoLabel != null){
				warningInfoLabel.GetComponent<UILabel>().text = string.Empty;
			}
			if(singleLabel != null){
				// Blanking is done on boxInfo itself, so the caller's object is changed and the
				// single-button labels set below get empty text.
				boxInfo.singleBthstring = string.Empty;
			}
			if(singleLabelShadow != null){
				boxInfo.singleBthstring = string.Empty;
			}
			
			// These three are used without null checks, so they must be assigned.
			no_network_Pic.SetActive(true);
			no_network_Pic_word.SetActive(true);
			no_network_ok_label.SetActive(true);
		}
		else
		{
			no_network_Pic.SetActive(false);
			no_network_Pic_word.SetActive(false);
			no_network_ok_label.SetActive(false);
		}
		if(boxInfo.isSingle){
			if( singleButton != null){
				NGUITools.SetActive(singleButton,true);
			}
			if(okButton != null){
				NGUITools.SetActive(okButton,false);
			}
			if(cancelButton != null){
				NGUITools.SetActive(cancelButton,false);
			}
			if(singleLabel != null){
				singleLabel.GetComponent<UILabel>().text = boxInfo.singleBthstring;
			}
			if(singleLabelShadow != null){
				singleLabelShadow.GetComponent<UILabel>().text = boxInfo.singleBthstring;
			}
		}else{
			if( singleButton != null){
				NGUITools.SetActive(singleButton,false);
			}
			if(okButton != null){
				NGUITools.SetActive(okButton,true);
			}
			if(cancelButton != null){
				NGUITools.SetActive(cancelButton,true);
			}
			if(okLabel != null){
				okLabel.GetComponent<UILabel>().text = boxInfo.okBthstring;
			}
			if(cancelLabel != null){
				cancelLabel.GetComponent<UILabel>().text = boxInfo.cancelBtnstring;
			}
			if(okLabelShadow != null){
				okLabelShadow.GetComponent<UILabel>().text = boxInfo.okBthstring;
			}
			if(cancelLabelShadow != null){
				cancelLabelShadow.GetComponent<UILabel>().text = boxInfo.cancelBtnstring;
			}
		}
		
		// tweenObject must be assigned; an existing TweenScale is reused and reconfigured,
		// otherwise one is added.
		TweenScale tween = tweenObject.GetComponent<TweenScale>();
		if(tween == null){
			tween =tweenObject.AddComponent<TweenScale>();
		}
		tween.method = UITweener.Method.EaseOut;
		tween.duration = durationTween;
		tween.from = new Vector3(0,0,1);
		tween.to = new Vector3(1,1,1);
		tween.Reset();
		tween.Play(true);
		
		
	}
	
	void OnOKClick(){
		StartCoroutine(PageLeaveFunction(durationTween,OKFunction));
	}
	void OnCancelClick(){
		StartCoroutine(PageLeaveFunction(durationTween,CancelFunction));
	}
	void OnSingleBtnClick(){
		StartCoroutine(PageLeaveFunction(durationTween,SingleBtnFunction));
	}
	
	IEnumerator PageLeaveFunction(float waitSec,CallBackDelegate leaveFunction){
		TweenScale tween = tweenObject.GetComponent<TweenScale>();
		// Playing backwards returns the scale to zero over the tween's duration.
		if(tween != null)
			tween.Play(false);
		yield return new WaitForSeconds(waitSec);
		if(leaveFunction != null)
			leaveFunction();
		SelfDestroyFunction();
	}
	/// <summary>
	/// Variant without a callback, used by LeaveFunction.
	/// </summary>
	IEnumerator PageLeaveFunction(float waitSec){
		TweenScale tween = tweenObject.GetComponent<TweenScale>();
		if(tween != null)
			tween.Play(false);
		yield return new WaitForSeconds(waitSec);
		SelfDestroyFunction();
	}
	
	void SelfDestroyFunction(){
		Destroy(gameObject);
	}
	/// <summary>
	/// Deactivating the box destroys it, so it cannot be hidden and shown again.
	/// </summary>
	void OnDisable(){
		SelfDestroyFunction();
	}
	public void LeaveFunction(){
		// Waits TitleLeftMoveTime instead of durationTween and calls no delegate.
		StartCoroutine(PageLeaveFunction(UIAnimationControler.TitleLeftMoveTime));
	}
}
