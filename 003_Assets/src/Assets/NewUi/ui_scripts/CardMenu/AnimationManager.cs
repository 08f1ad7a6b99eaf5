/*
 * Plays a rank-up effect. It picks the animation prefab that matches how many material cards were
 * used, fills its card slots with the materials' textures and its center slot with the ranked-up
 * card's texture. After a fixed 2 seconds it calls OnAnimationFinish and destroys its own object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;
public class RankUpAnimation : MonoBehaviour
{
    public List<GameObject>rankUpAnimations;
    public CallBackDelegate OnAnimationFinish;
    public delegate void CallBackDelegate();
    // Use this for initialization
    void Start()
    {

    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    /// <summary>
    /// Nonzero IDs count as materials: [101, 205, 0] gives 2, which selects rankUpAnimations[1] and
    /// fills children "care01" and "care02". The texture loop reads the first cardnumber entries,
    /// so the materials are expected at the front of the list.
    /// </summary>
    public void ShowRankUpAnimation(Game.Card rankUpCard,List<int> materialsID)
    {
        int cardnumber = 0;
        for (int i = 0; i < materialsID.Count; ++i)
        {
            if (materialsID[i] != 0)
                cardnumber++;
        }
        GameObject animation = rankUpAnimations[cardnumber - 1];
        GameObject Instanceanimation = Instantiate(animation) as GameObject;
        Instanceanimation.transform.localScale = new Vector3(1, 1, 1);
        Instanceanimation.transform.parent = gameObject.transform;
        Instanceanimation.transform.localPosition = new Vector3(0, 0, -500);
        for (int i = 0; i < cardnumber; ++i)
        {
            Game.CardInfo cardInfo = StaticData.Instance.FindCardInfo(materialsID[i]);
            GameObject carceEye = Instanceanimation.transform.FindChild("care0" + (i + 1).ToString()).gameObject;
            Renderer[] cardReder = carceEye.GetComponentsInChildren<Renderer>();
            
            cardReder[0].material.mainTexture = AssetModel.Instance.GetAsset((cardInfo.m_DisplayData.m_HeadID + 1).ToString()) as Texture;
        }
        GameObject carceEyeCenter =Search(Instanceanimation, "care_center");
        carceEyeCenter.renderer.material.mainTexture = AssetModel.Instance.GetAsset((rankUpCard.Info.m_DisplayData.m_HeadID + 1).ToString()) as Texture;
        StartCoroutine(WaitForAnimationFinish(2f));
    }
    /// <summary>
    /// Depth-first search that checks a node before its children, in child index order, so the
    /// first match in that order is returned.
    /// </summary>
    private GameObject Search(GameObject GAMEtarget, string name)//搜寻子物件
    {
        Transform target = GAMEtarget.transform;
        //如果目前节点就是目标
        if (target.name == name)
        {
            return target.gameObject;
        }
        //如果目前节点有子物件
        for (int i = 0; i < target.childCount; i++)
        {
            GameObject result = Search(target.GetChild(i).gameObject, name);//递归搜寻目标。
            //搜寻目标不是空值就回传目标的transform
            if (result != null)
            {
                return result.gameObject;
            }
        }
        //没找到目标回传null
        return null;
    }
    IEnumerator WaitForAnimationFinish(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        if (OnAnimationFinish != null)
        {
            OnAnimationFinish();
        }
        Destroy(gameObject);
    }
}
