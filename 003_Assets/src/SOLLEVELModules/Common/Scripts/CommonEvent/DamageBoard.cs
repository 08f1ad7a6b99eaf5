/*
 * Shows a damage number as one scaled sprite per decimal digit. SetDamageBoardValue clones the
 * hidden labelRef template into damageGrid, names each sprite from its digit and element colour
 * and prepares each clone's TweenScale. A coroutine then plays the digits one by one, intervalTime
 * apart, and destroys the board timeToDestroy seconds after the last. labelRef must carry a
 * UISprite and a TweenScale, which each clone inherits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DamageBoard : MonoBehaviour {
	
	public GameObject damagePanel;
	public GameObject damageGrid;
	public GameObject background;
	public GameObject labelRef;

	public float panelScrollValue = 0.5f;
	
	public Vector3 basicSize = new Vector3(60f, 60f , 1f);
	public float tweenDuration = 0.3f;
	public float timeToDestroy = 1.2f;
	
	public float intervalTime = 0.2f;

	private int m_labelStep = 0;
	private int m_labelCount = 0;
	private string m_effectSpriteName = string.Empty;
	
	private List<GameObject> m_labelObject;
	
	private enum DamageSize{
		Normal = 60,
		Heavy = 80,
		Deadly = 100
	}
	// Use this for initialization
	void Start () {
		// The template stays hidden; only its clones are shown.
		NGUITools.SetActive(labelRef, false);
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}

	public void SetDamageBoardValue(DamageObject damageObject){
		SetDamageLabel(damageObject.element, damageObject.damage, damageObject.damageType);
		if(labelRef.active){
			labelRef.active = false;
		}
		ShowNextLabel();
		HideBoardIcon();
	}
	
	private void SetDamageLabel(Element element, int damage, int damageType){
		string nameHead = "damageboard";
		m_labelObject = new List<GameObject>();
		// Opaque while cloning so clones inherit full alpha; set back to 0 at the end of this
		// method.
		labelRef.GetComponent<UISprite>().alpha = 1;
		int labelCount = 0;
		int tmpDamage = damage;
		// Counts decimal digits: 1832 gives 4. A damage of 0 or less gives no digits, so the
		// coroutine goes straight to destroying the board.
		while(tmpDamage > 0){
			tmpDamage /= 10;
			labelCount ++;
			
		}
		m_labelCount = labelCount;
		GameObject[] labelList = new GameObject[labelCount];
		
		for(int i=0; i<labelCount; i++){
			GameObject newLabelObject = NGUITools.AddChild(damageGrid, labelRef);
			newLabelObject.transform.localPosition += new Vector3(0.0f, 0.0f, -0.01f);
			newLabelObject.name = i.ToString();
			labelList[i] = newLabelObject;
			m_labelObject.Add(newLabelObject);
		}
		
		string colorName = string.Empty;
		switch(element){
			case Element.Fire:
				colorName = "_red";
				break;
			case Element.Water:
				colorName = "_blue";
				break;
			case Element.Lightness:
				colorName = "_yellow";
				break;
			case Element.Wood:
				colorName = "_green";
				break;
			case Element.Dark:
				colorName = "_purple";
				break;
		}
		int index = damage;
		// Fills digits from the right: for 1832 the last clone gets 2, then 3 and 8, and the first
		// gets 1; with Wood its sprite name is "damageboard_1_green". Elements not listed above
		// add no colour suffix.
		for(int i=labelCount-1; i>=0; i--){
			UISprite attributeSprite = labelList[i].GetComponent<UISprite>();
			attributeSprite.spriteName = nameHead + "_" + (index%10).ToString() + colorName;
			attributeSprite.MakePixelPerfect();
			
			index /= 10;
		}
		
		//setting scale tween parameter
		Vector3 tmp = new Vector3(0f, 0f, 0f);
		// Maps the template's x scale onto basicSize.x, e.g. 60 / 30 = 2; heavy multiplies this by
		// 1.5 and deadly by 2, and other types leave it unchanged.
		float damageScale = (float)basicSize.x / (float)labelRef.transform.localScale.x;
		
		float cellWidth = 0.0f;
		switch(damageType){
			// Normal starts the cell width at basicSize.x; the loop below widens it to the largest
			// scaled digit, so other types use only the digit width.
			case 0: {//normal
					cellWidth = (float)basicSize.x;
					
				}break;
			case 1: {//heavy
					damageScale *= 1.5f;
				}break;
			case 2: {//deadly
					damageScale *= 2.0f;
				}break;
		}
		for(int i=0; i<labelCount; i++){
			labelList[i].name = (i).ToString();
			TweenScale newLabelTween = labelList[i].GetComponent<TweenScale>();
			
			// Each digit grows from zero to its pixel-perfect scale times damageScale, keeping z.
			newLabelTween.from = new Vector3(0f, 0f, labelList[i].transform.localScale.z);
			newLabelTween.to = new Vector3(labelList[i].transform.localScale.x * damageScale, labelList[i].transform.localScale.y * damageScale, labelList[i].transform.localScale.z);
			newLabelTween.duration = tweenDuration;
			
			if(cellWidth < labelList[i].transform.localScale.x * damageScale){
				cellWidth = labelList[i].transform.localScale.x * damageScale;
			}
			newLabelTween.Reset();
		}
		
		
		// The grid spaces digits by the widest scaled digit and repositions at once.
		UIGridEx damageLabelGrid = damageGrid.GetComponent<UIGridEx>();
		damageLabelGrid.cellWidth = cellWidth;
		damageLabelGrid.sorted = true;
		damageLabelGrid.repositionNow = true;
		damageLabelGrid.Reposition();
		
		labelRef.GetComponent<UISprite>().alpha = 0;
	}
	
	private void ShowEffectIcon(){
		
	}
	
	private void ShowNextLabel(){
		// Coroutines cannot start on an inactive object, so the parent is set active before the
		// digit sequence starts.
		if(gameObject.active == false){
			GameObject parentObject = (gameObject.transform.parent).gameObject;
			parentObject.SetActive(true);
		}
		StartCoroutine(ShowLabelValue(0, intervalTime));
	}
	
	private void ShowBoardIcon(Element element){
		// Picks the background sprite per element; other elements keep the current sprite.
		UISprite bgSprite = background.GetComponent<UISprite>();
		if(bgSprite != null){
			switch(element){
				case Element.Fire:
					bgSprite.spriteName = "damageboard_red";
					break;
				case Element.Water:
					bgSprite.spriteName = "damageboard_blue";
					break;
				case Element.Lightness:
					bgSprite.spriteName = "damageboard_yellow";
					break;
				case Element.Wood:
					bgSprite.spriteName = "damageboard_green";
					break;
				case Element.Dark:
					bgSprite.spriteName = "damageboard_purple";
					break;
			}
		}
	}

	private void HideBoardIcon(){
		// Hides only the board background; the digits stay visible.
		background.GetComponent<UISprite>().enabled = false;
	}
	
	private void playLabelTween(GameObject go){
		TweenScale tween = go.GetComponent<TweenScale>();
		tween.Play(true);
	}	

	private IEnumerator ShowLabelValue(int index, float waitSec){
		// Each step plays one digit and starts the next after waitSec: with 4 digits and 0.2 s,
		// the last digit starts at 0.6 s, the end is reached at 0.8 s, and the board is destroyed
		// at 2.0 s with the default timeToDestroy.
		if(index < m_labelObject.Count){
			m_labelObject[index].GetComponent<TweenScale>().Play(true);
			yield return new WaitForSeconds(waitSec);
			StartCoroutine(ShowLabelValue(index + 1, waitSec));
		}
		else{
			Destroy(gameObject, timeToDestroy);
		}
	}

	private void TestData(){
		// Produces four green digits for 1832 at heavy type, 1.5 times the normal scale;
		// SetDamageBoardValue does not read damageEffect.
		DamageObject testData = new DamageObject();
		testData.element = Element.Wood;
		testData.damage = 1832;
		testData.damageEffect = 2.0f;
		testData.damageType = 1;
		SetDamageBoardValue(testData);
	}
}
