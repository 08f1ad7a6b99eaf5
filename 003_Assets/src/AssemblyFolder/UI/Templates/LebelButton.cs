/*
 * List cell that shows an icon and a label for a Card. It renames its GameObject from its list
 * index and the card's ID, and shows "LV" plus the card's level.
 */
using UnityEngine;
using Game;

public class LebelButton : MonoBehaviour
{
    public GameObject Icon;
    public GameObject Label;
    int m_listIndex;

    // Use this for initialization
    void Start()
    {
    }
    void OnDestroy()
    {
        // Avoid dangling pointers
        MRelease.ClearAllObjectPoint(this);
    }

    void ShowIcon()
    {
        NGUITools.SetActive(Icon, true);
    }
    void ShowLabel(string str)
    {
        NGUITools.SetActive(Label, true);
        // Null is treated as empty text.
        if (str == null) str = string.Empty;
        UILabel lbl = Label.GetComponent<UILabel>();
        lbl.text = str;
    }
    void ShowButton(string str)
    {
        ShowIcon();
        ShowLabel(str);
    }

    void HideIcon()
    {
        NGUITools.SetActive(Icon, false);
    }
    void HideLabel()
    {
        NGUITools.SetActive(Label, false);
    }
    void HideButton()
    {
        HideIcon();
        HideLabel();
    }
    void ShowItem(object item_object)
    {
        // The cast throws unless item_object is a Card. Index 3 with ID "abc" names the object
        // "3_abc"; an index of -1 gives just the ID.
        Card card = (Card)item_object;
        gameObject.name = m_listIndex > -1 ? m_listIndex.ToString()
                          + "_" + card.ID : card.ID;
        ShowIcon();
        ShowLabel("LV" + card.Level);
    }
    void ShowEmptyItem()
    {
        ResetItem();

    }
    /// <summary>
    /// An empty cell keeps the icon visible, clears the label and is named with a trailing
    /// underscore, such as "3_".
    /// </summary>
    void ResetItem()
    {
        gameObject.name = m_listIndex + "_";
        ShowIcon();
        ShowLabel(string.Empty);
    }
    /// <summary>
    /// The index is used only in object names and stays 0 until this is called.
    /// </summary>
    void SetListIndex(int index)
    {
        m_listIndex = index;
    }
}
