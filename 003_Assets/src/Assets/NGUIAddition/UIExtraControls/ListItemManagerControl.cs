/*
 * Instantiates rows from a template under a parent object, copies the public field values of
 * chosen template components onto each new row, and tracks the rows so they can be destroyed
 * together. Awake must run before AddListItem or ClearListItems, because it creates the Items
 * list. Repositioning is deferred: a call to TableReposition from outside only raises the
 * AdjustTable flag. The next Update calls it again, and that call tells the parent's UIGrid, or
 * failing that its UITable, to lay out its children.
 */
using UnityEngine;
using System.Collections;

public class UIListManagerControl : MonoBehaviour
{
    // ---------------- If the item is showed by list -------------- //
    public GameObject ItemReference;
    public GameObject List;
    /// <summary>
    /// Holds the GameObjects made by AddListItem in creation order, and its count also supplies
    /// each new row's name.
    /// </summary>
    public System.Collections.ArrayList Items;
    /// <summary>
    /// Template components whose public field values are stamped onto every new row; it must be
    /// assigned, because AddListItem iterates it without a null check.
    /// </summary>
    public Component[] ScriptComponents;
    // ---------------- need for others -------------- //
    private bool m_bAdjustTable = false;

    void Awake()
    {
        Items = new System.Collections.ArrayList();
    }

    void Update()
    {
        if (AdjustTable == true)
        {
            TableReposition();
        }
    }

    public GameObject AddListItem()
    {
        if (ItemReference == null || List == null)
        {
            return null;
        }

        GameObject tempObject;

        tempObject = NGUITools.AddChild(List, ItemReference);

        // If a component of the same type already exists anywhere in the clone's hierarchy,
        // including its root, that one is overwritten; otherwise a new one is added to the clone's
        // root.
        foreach (Component itemScriptComponent in ScriptComponents)
        {
            Component FindComponent = _FindExistComponent(tempObject, itemScriptComponent);
            if (FindComponent != null)
            {
                _CopyComponentInfo(FindComponent, itemScriptComponent);
            }
            else
            {
                _CopyComponent(tempObject, itemScriptComponent);
            }
        }

        //rename item
        tempObject.name = Items.Count.ToString() + '_' + Items.Count.ToString();

        // The name above is built from the count before this add, so the third row (count 2) is
        // named "2_2", and numbering starts again at 0 after ClearListItems.
        Items.Add(tempObject);

        return tempObject;
    }

    public void ClearListItems()
    {
        if (Items == null)
        {
            return;
        }

        foreach (object item in Items)
        {
            GameObject tempitem = item as GameObject;
            if (tempitem != null)
            {
                // Destroy takes effect at the end of the frame, so the rows still exist until then
                // even though Items is emptied right after.
                Destroy(tempitem);
            }
        }
        Items.Clear();
    }

    //Copy Functions
    private Component _FindExistComponent(GameObject target, Component com)
    {
        Component component = target.GetComponentInChildren(com.GetType());
        return component;
    }

    private void _CopyComponent(GameObject targrt, Component copyItem)
    {
        Component trget = targrt.AddComponent(copyItem.GetType());
        _CopyComponentInfo(trget, copyItem);
    }

    private void _CopyComponentInfo(Component targetItem, Component copyItem)
    {
        // GetFields with no arguments returns only public fields, so private state and properties
        // are not copied, and reference-type fields end up pointing at the same objects as the
        // template's.
        System.Reflection.FieldInfo[] Fields = copyItem.GetType().GetFields();
        foreach (System.Reflection.FieldInfo Field in Fields)
        {
            Field.SetValue(targetItem, Field.GetValue(copyItem));
        }
    }
    /// <summary>
    /// Fire a table reposition
    /// </summary>
    public void TableReposition()
    {
        if (List == null)
        {
            return;
        }

        // The first call only arms the flag and returns; the reposition happens on the next call,
        // normally from Update, which finds the flag set. Example: an outside call in one frame
        // raises the flag, and the following Update sets repositionNow.
        if (!this.m_bAdjustTable)
        {
            m_bAdjustTable = true;
            return;
        }
        // While the component is disabled the flag stays raised, so the reposition runs once it is
        // enabled again and Update resumes.
        if (!enabled) return;
        m_bAdjustTable = false;
        // A UIGrid on the parent takes priority, and a UITable is used only when no grid is
        // present.
        UIGrid theGrid = List.GetComponent<UIGrid>();
        if (theGrid != null)
        {
            theGrid.repositionNow = true;
        }
        else
        {
            UITable theTable = List.GetComponent<UITable>();
            if (theTable != null)
            {
                theTable.repositionNow = true;
            }
        }
    }
    private void AddItem()
    {
        AddListItem();
    }

    // Agent functions
    private void ClearItems()
    {
        ClearListItems();
    }
    void OnDestroy()
    {
        ClearListItems();
        Items = null;
        ItemReference = null;
        List = null;
		MRelease.ClearAllObjectPoint(this);
    }

    #region ============ properties 区 ============

    /// <summary>
    /// 是否自动表格布局.</summary>
    public bool AdjustTable
    {
        get
        {
            return this.m_bAdjustTable;
        }
        // Setting this true makes the next Update reposition at once, without the arming step that
        // TableReposition takes.
        set
        {
            this.m_bAdjustTable = value;
        }
    }
    #endregion ========= End of properties ==========
}
