/*
 * Sorts Card and CardInfo lists in place by the mode set through Type, which defaults to Elements.
 * Each mode compares one primary key and breaks ties with ElementSort, then RankCompare, then
 * LevelCompare, which gives 0 when everything is equal. Element order comes from m_ElementMap, and
 * cards whose first element is None come before all others. Attack, HP, Heal, LV and Rank sort in
 * descending order, while NO sorts picture numbers ascending. The CardInfo overloads follow the
 * Card ones but use static fields, such as m_MaxLevel instead of Level.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;

public class CardsSorting
{
    private SortType m_type;
    /// <summary>
    /// Rank per element, where a lower value sorts earlier: Water, Fire, Wood, Lightness, Dark.
    /// Every first element other than None needs an entry, since ElementSort reads it with the
    /// indexer.
    /// </summary>
    private Dictionary<eElementType, int> m_ElementMap;

    public CardsSorting()
    {
        m_type = SortType.Elements;
        m_ElementMap = new Dictionary<eElementType, int>();
        m_ElementMap.Add(eElementType.Lightness, 3);
        m_ElementMap.Add(eElementType.Water, 0);
        m_ElementMap.Add(eElementType.Fire, 1);
        m_ElementMap.Add(eElementType.Wood, 2);
        m_ElementMap.Add(eElementType.Dark, 4);
    }

    public SortType Type
    {
        // Write-only; the mode is read on every comparison, so set it before calling SortCards.
        set { m_type = value; }
    }

    public void SortCards(List<Card> cardsList)
    {
        // List.Sort is not stable, so cards that compare equal may come out in any order.
        cardsList.Sort(_CompareCards);
    }
    
    public void SortCards(List<CardInfo> cardsList)
    {
        cardsList.Sort(_CompareCards);
    }

    private int _CompareCards(Card cardOne, Card cardTwo) 
    {
        int ret = 0;

        // Same reference, so it returns 0 at once; List.Sort may compare an element with itself.
        if (cardOne == cardTwo)
        {
            return ret;
        }
        switch (m_type)
        {
            case SortType.NewCard:
                // New cards go first; two new cards, or two old ones, fall back to element order.
                if (cardOne.NewGot)
                {
                    if (cardTwo.NewGot)
                    {
                        ret = ElementSort(cardOne, cardTwo);
                    }
                    else
                    {
                        //one is new, two is not
                        ret = -1;
                    }
                }
                else if (cardTwo.NewGot)
                {
                    ret = 1;
                }
                else
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                break;
            case SortType.Elements:
                ret = ElementSort(cardOne, cardTwo);
                break;
            case SortType.Attack:
                if (cardOne.GetAttackValue() == cardTwo.GetAttackValue())
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    // Descending: attack 120 against 80 gives -1, so the 120 card is placed first.
                    ret = cardOne.GetAttackValue() < cardTwo.GetAttackValue()? 1 : -1;
                }
                break;
            case SortType.HP:
                if (cardOne.GetHealthPoint() == cardTwo.GetHealthPoint())
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    ret = cardOne.GetHealthPoint() < cardTwo.GetHealthPoint() ? 1 : -1;
                }
                break;
            case SortType.Heal:
                if (cardOne.GetHPRecovery() == cardTwo.GetHPRecovery())
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    ret = cardOne.GetHPRecovery() < cardTwo.GetHPRecovery() ? 1 : -1;
                }
                break;
            case SortType.LV:
                if (cardOne.Level == cardTwo.Level)
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    ret = cardOne.Level < cardTwo.Level ? 1 : -1;
                }
                break;
            case SortType.Valuable:
                if (cardOne.Valuable == cardTwo.Valuable)
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    //cardOne是Valuable卡，所以要往前
                    ret = cardOne.Valuable? -1 : 1;
                }
                break;
            case SortType.NO:
                if (cardOne.Info.m_PicNumber == cardTwo.Info.m_PicNumber)
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    // Ascending, unlike the other numeric modes: picture 5 against 9 gives -1, so
                    // 5 comes first.
                    ret = cardOne.Info.m_PicNumber > cardTwo.Info.m_PicNumber ? 1 : -1;
                }
                break;
            case SortType.Materials:
                ret = MaterialSorts(cardOne, cardTwo);
                break;
            // An unhandled mode returns 0 and leaves the order to the sort.
            default:
                break;
        }
        return ret;
    }

    private int _CompareCards(CardInfo cardOne, CardInfo cardTwo) 
    {
        int ret = 0;

        if (cardOne == cardTwo)
        {
            return ret;
        }

        switch (m_type)
        {
            // CardInfo has no new-card flag, so this mode sorts by element.
            case SortType.NewCard:
                ret = ElementSort(cardOne, cardTwo);
                break;
            case SortType.Elements:
                ret = ElementSort(cardOne, cardTwo);
                break;
            case SortType.Attack:
                if (cardOne.m_AttackValue == cardTwo.m_AttackValue)
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    ret = cardOne.m_AttackValue < cardTwo.m_AttackValue ? 1 : -1;
                }
                break;
            case SortType.HP:
                if (cardOne.m_HealthPoint == cardTwo.m_HealthPoint)
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    ret = cardOne.m_HealthPoint < cardTwo.m_HealthPoint ? 1 : -1;
                }
                break;
            case SortType.Heal:
                if (cardOne.m_HPRecovery == cardTwo.m_HPRecovery)
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    ret = cardOne.m_HPRecovery < cardTwo.m_HPRecovery ? 1 : -1;
                }
                break;
            case SortType.LV:
                // For CardInfo the level keys use m_MaxLevel.
                if (cardOne.m_MaxLevel == cardTwo.m_MaxLevel)
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    ret = cardOne.m_MaxLevel < cardTwo.m_MaxLevel ? 1 : -1;
                }
                break;
            case SortType.Valuable:
                // On CardInfo this mode compares m_PicNumber in descending order, the reverse of
                // the NO mode.
                if (cardOne.m_PicNumber == cardTwo.m_PicNumber)
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    ret = cardOne.m_PicNumber < cardTwo.m_PicNumber ? 1 : -1;
                }
                break;
            case SortType.NO:
                if (cardOne.m_PicNumber == cardTwo.m_PicNumber)
                {
                    ret = ElementSort(cardOne, cardTwo);
                }
                else
                {
                    ret = cardOne.m_PicNumber > cardTwo.m_PicNumber ? 1 : -1;
                }
                break;
            case SortType.Materials:
                ret = MaterialSorts(cardOne, cardTwo);
                break;
            default:
                break;
        }
        return ret;
    }

    private int ElementSort(Card cardOne, Card cardTwo)
    {
        //check if is null
        if (cardOne.Info.m_ElementTypes[0] == eElementType.None || cardTwo.Info.m_ElementTypes[0] == eElementType.None)
        {
            // Only the first element counts. None against a real element gives -1, so None comes
            // first, and two None cards are ordered by rank.
            if (cardOne.Info.m_ElementTypes[0] == eElementType.None)
            {
                return cardTwo.Info.m_ElementTypes[0] == eElementType.None ? RankCompare(cardOne, cardTwo) : -1;
            }
            else if (cardTwo.Info.m_ElementTypes[0] == eElementType.None)
            {
                return 1;
            }
        }

        // Example: Water (0) against Fire (1) gives -1, so the Water card comes first.
        int elementOne = m_ElementMap[cardOne.Info.m_ElementTypes[0]];
        int elementTwo = m_ElementMap[cardTwo.Info.m_ElementTypes[0]];

        if (elementOne < elementTwo)
        {
            return -1;
        }
        else if (elementOne > elementTwo)
        {
            return 1;
        }

        return RankCompare(cardOne, cardTwo);
    }

    private int ElementSort(CardInfo cardOne, CardInfo cardTwo)
    {
        //check if is null
        if (cardOne.m_ElementTypes[0] == eElementType.None || cardTwo.m_ElementTypes[0] == eElementType.None)
        {
            if (cardOne.m_ElementTypes[0] == eElementType.None)
            {
                return cardTwo.m_ElementTypes[0] == eElementType.None ? RankCompare(cardOne, cardTwo) : -1;
            }
            else if (cardTwo.m_ElementTypes[0] == eElementType.None)
            {
                return 1;
            }
        }

        int elementOne = m_ElementMap[cardOne.m_ElementTypes[0]];
        int elementTwo = m_ElementMap[cardTwo.m_ElementTypes[0]];

        if (elementOne < elementTwo)
        {
            return -1;
        }
        else if (elementOne > elementTwo)
        {
            return 1;
        }

        return RankCompare(cardOne, cardTwo);
    }

    private int RankCompare(Card cardOne, Card cardTwo)
    {
        // Higher rank first: rank 3 against 5 returns 1, so the rank-5 card is placed first.
        if (cardOne.Info.m_Rank < cardTwo.Info.m_Rank)
        {
            return 1;
        }
        else if (cardOne.Info.m_Rank > cardTwo.Info.m_Rank)
        {
            return -1;
        }

        return LevelCompare(cardOne, cardTwo);
    }

    private int RankCompare(CardInfo cardOne, CardInfo cardTwo)
    {
        if (cardOne.m_Rank < cardTwo.m_Rank)
        {
            return 1;
        }
        else if (cardOne.m_Rank > cardTwo.m_Rank)
        {
            return -1;
        }

        return LevelCompare(cardOne, cardTwo);
    }

    private int LevelCompare(Card cardOne, Card cardTwo)
    {
        // Higher level first; equal levels give 0, the last tie-breaker.
        if (cardOne.Level < cardTwo.Level)
        {
            return 1;
        }
        else if (cardOne.Level > cardTwo.Level)
        {
            return -1;
        }

        return 0;
    }

    private int LevelCompare(CardInfo cardOne, CardInfo cardTwo)
    {
        // Same as the Card version but uses m_MaxLevel.
        if (cardOne.m_MaxLevel < cardTwo.m_MaxLevel)
        {
            return 1;
        }
        else if (cardOne.m_MaxLevel > cardTwo.m_MaxLevel)
        {
            return -1;
        }

        return 0;
    }

    private int MaterialSorts(Card cardOne, Card cardTwo)
    {
        // FeedExp and Rankup cards come before all other cards; within each group the order is by
        // element.
        if (cardOne.Info.m_Function == eCardFunction.FeedExp || cardOne.Info.m_Function == eCardFunction.Rankup)
        {
            if (cardTwo.Info.m_Function == eCardFunction.FeedExp || cardTwo.Info.m_Function == eCardFunction.Rankup)
            {
                return ElementSort(cardOne, cardTwo);
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (cardTwo.Info.m_Function == eCardFunction.FeedExp || cardTwo.Info.m_Function == eCardFunction.Rankup)
            {
                return 1;
            }
        }


        return ElementSort(cardOne, cardTwo);
    }

    private int MaterialSorts(CardInfo cardOne, CardInfo cardTwo)
    {
        // Same grouping as the Card version, applied to the static function field.
        if (cardOne.m_Function == eCardFunction.FeedExp || cardOne.m_Function == eCardFunction.Rankup)
        {
            if (cardTwo.m_Function == eCardFunction.FeedExp || cardTwo.m_Function == eCardFunction.Rankup)
            {
                return ElementSort(cardOne, cardTwo);
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (cardTwo.m_Function == eCardFunction.FeedExp || cardTwo.m_Function == eCardFunction.Rankup)
            {
                return 1;
            }
        }


        return ElementSort(cardOne, cardTwo);
    }
}
