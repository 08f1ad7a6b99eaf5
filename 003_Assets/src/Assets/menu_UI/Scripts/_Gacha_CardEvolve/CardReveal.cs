/*
 * Builds the card reveal screen: a rank badge, the name and its shadow text, one cloned star per
 * rank above 1 in a grid, a fanfare followed by a second sound after two seconds, and a
 * rank-dependent effect prefab whose cat model gets the card's head texture. The effect instance
 * is kept in sfx so that LeaveFunction can destroy it together with this object. OnDisable and
 * OnBackClick both end in LeaveFunction, the latter after running BackFunction if one is set.
 */
using UnityEngine;

public class CardReveal : MonoBehaviour
{
    //name
    public GameObject nameLabel;
    public GameObject nameShadow;
    //background
    public GameObject cardSprite;
    //Rank
    public GameObject rankPanel;
    public GameObject rankSprite;
    public GameObject rankSpriteRef;

    public delegate void OnBack();
    public OnBack BackFunction;

    public GameObject rankMidSFXRef;
    public GameObject rankHighSFXRef;
    private GameObject sfx;
    // Use this for initialization
    void Start()
    {
    }
    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    //========================================
    public void ShowReveal(Game.Card card)
    {
        UISprite tempSprite = rankSprite.GetComponent<UISprite>();
        // Rank 3 shows the rare badge, any rank above 3 the legend badge, and ranks below 3 no
        // badge; AtlasReplacer gets the same sprite name and the badge object.
        if (card.Info.m_Rank == 3)
        {
            tempSprite.enabled = true;
            tempSprite.spriteName = "rare";
            Localize.Inst().AtlasReplacer("rare", rankSprite);
        }
        else if (card.Info.m_Rank > 3)
        {
            tempSprite.enabled = true;
            tempSprite.spriteName = "legend";
            Localize.Inst().AtlasReplacer("legend", rankSprite);
        }
        else
        {
            tempSprite.enabled = false;
        }

        cardSprite.SetActive(false); ;

        //show the name
        nameLabel.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(card.Info.m_NameStringID);
		nameShadow.GetComponent<UILabel>().text = Game.StaticData.Instance.FindString(card.Info.m_NameStringID);

        // Clones rankSpriteRef rank minus one times into rankPanel and copies its scale, e.g. rank
        // 4 adds three children; rank 1 or less adds none.
        for (int rank = 1; rank < card.Info.m_Rank; rank++)
        {
            GameObject child = NGUITools.AddChild(rankPanel, rankSpriteRef);
            child.transform.localScale = rankSpriteRef.transform.localScale;
        }

        rankPanel.GetComponent<UIGridEx>().repositionNow = true;
        rankPanel.GetComponent<UIGridEx>().Reposition();

        int rankval = card.Info.m_Rank;


        //show sfx
        CGameAudioManager.PlaySound("trumpets fanfar 2");
        // EndSound is scheduled by name two seconds after the fanfare starts, so renaming that
        // method requires changing this string.
        Invoke("EndSound", 2f);

        // Rank 4 and above uses the large effect, ranks 1 to 3 the medium one, and only 0 or below
        // the small one.
        if (rankval >= 4)
        {
            ShowHighRankSFX(card);
        }
        else if (rankval >= 1)
        {
            ShowMidRankSFX(card);
        }
        else
        {
            ShowLowRankSFX(card);
        }

    }

    void EndSound()
    {
        CGameAudioManager.PlaySound("Ring_001");
    }

    /// <summary>
    /// Depth-first search that checks the root first and returns the first object whose name
    /// matches exactly, or null. The effect methods use the result without a null check, so each
    /// prefab must contain its named child.
    /// </summary>
    GameObject Search(GameObject GAMEtarget, string name)
    {
        Transform target = GAMEtarget.transform;

        if (target.name == name)
            return target.gameObject;

        // Iterate through them
        for (int i1 = 0; i1 < target.childCount; ++i1)
        {
            GameObject go = Search(target.GetChild(i1).gameObject, name);
            if (go != null)
            {
                return go.gameObject;
            }
        }
        return null;
    }

	private void ShowLowRankSFX(Game.Card card)
	{
        sfx = Instantiate(AssetModel.Instance.GetAsset("ui_showcat1")) as GameObject;
        GameObject cat = Search(sfx, "cat_jump_s1");
		// The texture asset key is the head ID plus one as text, e.g. head ID 41 loads asset "42".
		cat.renderer.material.mainTexture = AssetModel.Instance.GetAsset((card.Info.m_DisplayData.m_HeadID + 1).ToString()) as Texture;
		Vector3 newposition = cat.transform.localPosition;
		cat.transform.localPosition = newposition;

        // Parented to this object and placed at a fixed local offset, so the effect moves with the
        // reveal panel.
        sfx.transform.parent = this.gameObject.transform;
		sfx.transform.localPosition = new Vector3( 0,-70,-200);
    }

    private void ShowMidRankSFX(Game.Card card)
    {
        sfx = Instantiate(AssetModel.Instance.GetAsset("ui_showcat2")) as GameObject;
        GameObject cat = Search(sfx, "cat_jump_M1");
        cat.renderer.material.mainTexture = AssetModel.Instance.GetAsset((card.Info.m_DisplayData.m_HeadID + 1).ToString()) as Texture;
		Vector3 newposition = cat.transform.localPosition;
		cat.transform.localPosition = newposition;

        sfx.transform.parent = this.gameObject.transform;
		sfx.transform.localPosition = new Vector3( 0,-70,-200);
    }

    private void ShowHighRankSFX(Game.Card card)
    {



        sfx = Instantiate(AssetModel.Instance.GetAsset("ui_showcat3")) as GameObject;

        GameObject cat = Search(sfx, "cat_jump_B1");
        cat.renderer.material.mainTexture = AssetModel.Instance.GetAsset((card.Info.m_DisplayData.m_HeadID + 1).ToString()) as Texture;
		Vector3 newposition = cat.transform.localPosition;
		cat.transform.localPosition = newposition;


        sfx.transform.parent = this.gameObject.transform;
		sfx.transform.localPosition = new Vector3( 0,-70,-200);
    }

    private void OnDisable()
    {
        LeaveFunction();
    }

    private void OnBackClick()
    {
        if (BackFunction != null)
            BackFunction();
        LeaveFunction();
    }

    private void LeaveFunction()
    {
        // Destroys the reveal object and the effect stored in sfx.
        Destroy(this.gameObject);
        Destroy(sfx);
    }


}
