/*
 * Holds a tutorial panel's label, current mask and art, which BattleTeachingLogic reads and
 * replaces.
 */
using UnityEngine;
using Game;


public class TeachingUIBase : MonoBehaviour {
	public TechingLabelScreen teachingLabel;
	public GameObject Mask=null;
	public UISlicedSprite LabelSprite;
	public UITexture texture;
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
	}
}
