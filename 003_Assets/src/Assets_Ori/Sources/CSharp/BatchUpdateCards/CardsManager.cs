using UnityEngine;
using Game;
using System.Collections.Generic;

/// <summary>
/// Answers requests through SendMessage. Targets without the named receiver are skipped silently
/// because of DontRequireReceiver.
/// </summary>
public class CardsManager : MonoBehaviour {

    //Request the Card List
    private void RequireCardList(Component target)
    {
        target.SendMessage("SetCardList", UIPlayerManager.Instance.CardList, SendMessageOptions.DontRequireReceiver);
    }
    //Request the Card Group ID
    private void RequireGroupID(Component target)
    {
        target.SendMessage("SetGroupID", UIPlayerManager.Instance.CardGroupID, SendMessageOptions.DontRequireReceiver);
    }
    //Request the Current Sort
    private void RequireCurrentSort(Component target)
    {
        target.SendMessage("SetCurrentSort", UIPlayerManager.Instance.CurrentSort, SendMessageOptions.DontRequireReceiver);
    }
    //Sort the Card List with type
    private void SortCardListWithType(SortType type)
    {
        // The sort itself is done by UIPlayerManager.
        UIPlayerManager.Instance.SortCardList(type);
    }
}
