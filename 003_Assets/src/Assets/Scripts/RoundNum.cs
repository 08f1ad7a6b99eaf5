/*
 * Shows up to two monster skill indicators and a skill-tip screen while the object is pressed.
 * SetUseSkill picks the skills in use (1 first, 2 second, 3 both), fills names and tips from
 * string ids and toggles cooldown labels and icons. Pressing shows the matching tip panels, and
 * releasing hides them.
 */
using UnityEngine;

public class RoundNum : MonoBehaviour
{
	public UILabel			roundNum;
	public UILabel			Skill1CDNum;
	public GameObject		Skill1Icon;
	public UILabel			Skill2CDNum;
	public GameObject		Skill2Icon;
	public UISlicedSprite	roundLabel;
	public GameObject 		tips;
	public string 		skilltitle1;
	public string 		skilltitle2;
	public string 		skilltip1;
	public string 		skilltip2;
	int UseSkill;
	
	GameObject screen;
    public GameObject boss_sfx_hit;
    public GameObject boss_sfx_heal;
    public GameObject boss_sfx_buff;
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint( this );
	}
	// Use this for initialization
	void Start ()
	{
		// The tip screen is built once as an offset, hidden child and seeded with the serialized
		// strings, which an earlier SetUseSkill call may already have replaced.
		screen=NGUITools.AddChild(gameObject,tips);
		Vector3 temp=screen.transform.localPosition;
		temp.x=temp.x+150;
		temp.y=temp.y-700;
		temp.z=temp.z-300;
		screen.transform.localPosition=temp;
		
		screen.SetActive(false);
		
		screen.GetComponent<MonsterSkillScreen>().skillName.SetValue(skilltitle1);
		screen.GetComponent<MonsterSkillScreen>().skillName2.SetValue(skilltitle2);
		screen.GetComponent<MonsterSkillScreen>().skillTips.SetValue(skilltip1);
		screen.GetComponent<MonsterSkillScreen>().skillTips2.SetValue(skilltip2);
	}

    /// <summary>
    /// A missing string id yields an empty string instead of null.
    /// </summary>
    private string findstring(int id)
    {
        string ret = Game.StaticData.Instance.FindString(id);
        if (null != ret)
            return ret;
        else
            return string.Empty;
    }
    
	
	/// <summary>
	/// sk1 is read only when i is 1 or 3, and sk2 only when i is 2 or 3. The screen checks cover
	/// calls made before Start builds it; Start then applies the stored strings.
	/// </summary>
	public void SetUseSkill(int i, Game.SkillInfo sk1, Game.SkillInfo sk2){
		UseSkill=i;
		showskill(UseSkill);
		if(i==1||i==3){
			string temp =findstring(sk1.m_NameID);
			skilltitle1=temp;
			if(screen!=null)
			screen.GetComponent<MonsterSkillScreen>().skillName.SetValue(temp);
			temp =findstring(sk1.m_TipID);
			skilltip1=temp;
			if(screen!=null)
			screen.GetComponent<MonsterSkillScreen>().skillTips.SetValue(temp);
		}
		if(i==2||i==3){
			string temp =findstring(sk2.m_NameID);
			skilltitle2=temp;
			if(screen!=null)
			screen.GetComponent<MonsterSkillScreen>().skillName2.SetValue(temp);
			temp =findstring(sk2.m_TipID);
			skilltip2=temp;
			if(screen!=null)
			screen.GetComponent<MonsterSkillScreen>().skillTips2.SetValue(temp);
		}
	}
	
	/// <summary>
	/// Everything is hidden first, so any value other than 1, 2 or 3 leaves labels and icons
	/// hidden.
	/// </summary>
	void showskill(int show){
		Skill1CDNum.enabled=false;
		Skill2CDNum.enabled=false;
		Skill1Icon.SetActive(false);
		Skill2Icon.SetActive(false);
		if (show==1){
			Skill1CDNum.enabled=true;
			Skill1Icon.SetActive(true);
		}else if(show==2){
			Skill2CDNum.enabled=true;
			Skill2Icon.SetActive(true);
		}else if(show==3){
			Skill1CDNum.enabled=true;
			Skill1Icon.SetActive(true);
			Skill2CDNum.enabled=true;
			Skill2Icon.SetActive(true);
		}
	}
	
	/// <summary>
	/// NGUI sends OnPress with true on press and false on release.
	/// </summary>
	void OnPress(bool isPress){
		On2PressMonster(isPress);
	}
	
	public void CloseUI(){
		screen.SetActive(false);
		showskill(UseSkill);							
	}
	
	
	void On2PressMonster(bool isPress){
		if(isPress){
			screen.SetActive(true);
			screen.GetComponent<MonsterSkillScreen>().Panel1.SetActive(false);
			screen.GetComponent<MonsterSkillScreen>().Panel2.SetActive(false);
			if(UseSkill==1||UseSkill==3){
				screen.GetComponent<MonsterSkillScreen>().Panel1.SetActive(true);						
			}
			if(UseSkill==2||UseSkill==3){
				screen.GetComponent<MonsterSkillScreen>().Panel2.SetActive(true);						
			}
		}else{
			screen.SetActive(false);
		}
	}
}
