/*
 * Shows a badge (label plus background sprite) for pending items, chosen by the Check flags: new
 * mail, friends, inviters, affordable gacha pulls and newly got cards. Each instance joins a
 * static list in Awake and leaves it in OnDestroy, so RefreshAll can update every badge after data
 * changes, for example after the mail list syncs. Refresh shows the first source in code order
 * that has a count, "N" for 100 or more, and "!" when two or more sources count. Buttons marked
 * isFirstPageBtn show only "!" or nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIStaterUnit : MonoBehaviour 
{
	public UILabel StateLabel;
	public UISprite Background;

	/// <summary>
	/// Shared by every instance; RefreshAll walks it.
	/// </summary>
	private static List<UIStaterUnit> m_UnitCollection = new List<UIStaterUnit>();

	public bool CheckMail = false;
	public bool CheckFriend = false;
	public bool CheckInviter = false;
	public bool CheckFriendshipGacha = false;
	public bool CheckGoldGacha = false;
	public bool CheckGRGacha = false;
	public bool CheckNewCard = false;
    public bool isFirstPageBtn = false;

    /// <summary>
    /// Set when this is a first-page button and any source has a count.
    /// </summary>
    private bool FistPageState = false;
    private bool isStaterShow = false;
	
	void Awake()
	{
		UIStaterUnit.m_UnitCollection.Add (this);
	}
	
	void OnDestroy()
	{
		StateLabel = null;
		Background = null;
		UIStaterUnit.m_UnitCollection.Remove(this);
		MRelease.ClearAllObjectPoint(this);
	}
	
	void OnEnable()
	{
		Refresh ();
	}
	
	public string UnitState
	{
		set{

			if(StateLabel)
			{
				
				StateLabel.text = value;
			}
		}
	}

	public void Refresh()
	{
		if(StateLabel == null || Background == null) return;
		
		// Default Set Nothing
		StateLabel.text = string.Empty;
        FistPageState = false;
        isStaterShow = false;

        int inputCheckCount = 0;
		
		// With no Check flag set, only the label is cleared. Background keeps its previous enabled
		// state.
		if(!CheckMail && !CheckFriend && !CheckInviter && !CheckFriendshipGacha && !CheckNewCard && !CheckGoldGacha && !CheckGRGacha) return;

        // Both managers are required even when only gacha or card checks are on, and Background
        // again stays as it was.
        if(CGameMailBox.Instance == null || CGameContactManager.Instance == null)return;
		
		// should be sorted the priority of the unit state
		
		// Counting things
		if( CheckMail && CGameMailBox.Instance != null && CGameMailBox.Instance.NewMailCount >0 )
		{
            // Only the first source with a count writes the label. The order is mail, friend,
            // inviter, friendship gacha, gold gacha, GR gacha, new card.
            if (inputCheckCount < 1)
            {
                int countNum = CGameMailBox.Instance.NewMailCount;
                // A count of 7 shows "7", and 120 shows "N".
                UnitState = countNum < 100 ? countNum.ToString() : "N";
                Background.enabled = true;
            }
            inputCheckCount++;
            isStaterShow = true;
            if (isFirstPageBtn) FistPageState = true;
		}
		
		if( CheckFriend && CGameContactManager.Instance.NewFriendCount > 0 )
		{
            if (inputCheckCount < 1)
            {
                int countNum = CGameContactManager.Instance.NewFriendCount;
                UnitState = countNum < 100 ? countNum.ToString() : "N";
                Background.enabled = true;
            }
            inputCheckCount++;
            isStaterShow = true;
            if (isFirstPageBtn) FistPageState = true;
        }
		
		if( CheckInviter && CGameContactManager.Instance.NewInviterCount > 0 )
		{
            if (inputCheckCount < 1)
            {
			    int countNum = CGameContactManager.Instance.NewInviterCount;
                UnitState = countNum < 100 ? countNum.ToString() : "N";
			    Background.enabled = true;
            }
            inputCheckCount++;
            isStaterShow = true;
            if (isFirstPageBtn) FistPageState = true;
        }

		if( CheckFriendshipGacha )
		{
			int cost=0;
			Game.StaticData.Instance.GetFreeGachaCharge(ref cost);

			// Integer division is greater than zero only when at least one pull is affordable.
			if( UIPlayerManager.Instance.SelfData.FriendshipValue/cost > 0 )
			{
                if (inputCheckCount < 1)
                {
                    // FriendshipValue 250 with cost 100 gives floor(2.5) = 2 pulls.
                    int countNum = Convert.ToInt32(Math.Floor((float)UIPlayerManager.Instance.SelfData.FriendshipValue / (float)cost));
                    UnitState = countNum < 100 ? countNum.ToString() : "N";
				    Background.enabled = true;
                }
                inputCheckCount++;
                isStaterShow = true;
                if (isFirstPageBtn) FistPageState = true;
            }
		}

		if( CheckGoldGacha )
		{
			int cost=0, money=0;
			Game.StaticData.Instance.GetGoldGachaCharge(ref cost, ref money);
			
			if( UIPlayerManager.Instance.SelfData.GoldCoin/cost > 0 )
			{
                if (inputCheckCount < 1)
                {
                    int countNum = Convert.ToInt32(Math.Floor((float)UIPlayerManager.Instance.SelfData.GoldCoin / (float)cost));
                    UnitState = countNum < 100 ? countNum.ToString() : "N";
				    Background.enabled = true;
                }
                inputCheckCount++;
                isStaterShow = true;
                if (isFirstPageBtn) FistPageState = true;
            }
		}

		// The GR pull counts only when the player has IsWithGR.
		if( CheckGRGacha && UIPlayerManager.Instance.IsWithGR )
		{
			int cost=0, money=0;
			Game.StaticData.Instance.GetGRGachaCharge(ref cost, ref money);
			
			if( UIPlayerManager.Instance.SelfData.CatCoin/cost > 0 )
			{
                if (inputCheckCount < 1)
                {
                    int countNum = Convert.ToInt32(Math.Floor((float)UIPlayerManager.Instance.SelfData.CatCoin / (float)cost));
                    UnitState = countNum < 100 ? countNum.ToString() : "N";
				    Background.enabled = true;
                }
                inputCheckCount++;
                isStaterShow = true;
                if (isFirstPageBtn) FistPageState = true;
            }
		}

        if (CheckNewCard)
        {
            int countNum = 0;
            foreach(Game.Card aCard in UIPlayerManager.Instance.CardList)
            {
                if(aCard.NewGot) countNum++;
            }
            if (countNum > 0)
            {
                if (inputCheckCount < 1)
                {
                    UnitState = countNum < 100 ? countNum.ToString() : "N";
                    Background.enabled = true;
                }
                inputCheckCount++;
                isStaterShow = true;
                if (isFirstPageBtn) FistPageState = true;
            }
        }

        // Mail 3 and friends 1 first write "3", then "!" replaces it here.
        if (inputCheckCount > 1)
        {
            UnitState = "!";
            Background.enabled = true;
        }

        if (isStaterShow) Background.enabled = true;
        else Background.enabled = false;

        // A first-page button drops the count and shows only "!" or nothing.
        if (isFirstPageBtn)
        {
            if (!FistPageState)
            {
                UnitState = string.Empty;
                Background.enabled = false;
            }
            else
            {
                UnitState = "!";
                Background.enabled = true;
            }
        }
	}

	public static void RefreshAll()
	{
		foreach(UIStaterUnit unit in m_UnitCollection)
		{
			// Skips entries Unity has destroyed that still sit in the list.
			if(unit == null) continue;
			unit.Refresh();
		}
	}
}
