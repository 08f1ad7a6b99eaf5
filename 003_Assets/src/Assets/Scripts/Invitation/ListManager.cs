/*
 * Fills a UIGrid or UITable object (List) with item GameObjects and keeps them in Items in the
 * order they were added. Items come either from cloning ItemReference or from GameObjects the
 * caller supplies. On cloned items, each component in ScriptCompount is copied onto the clone by
 * reflection, filling a matching component found on the clone or its children, or else adding a
 * new one. After most changes TableReposition lays the children out again. Update runs deferred
 * work flagged by RandomItemSet and AdjustTable, each at most once per frame.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

public class ListManager : MonoBehaviour {
	public GameObject ItemReference;
    public GameObject List;

    public int RandomRangeMin=10;
    public int RandomRangeMax=20;
    public bool RandomItemSet;
    
    /// <summary>
    /// Set only through the AdjustTable property and cleared in Update once the reposition has run.
    /// </summary>
    private bool m_bAdjustTable;

    /// <summary>
    /// Created in Awake, so calls made before Awake find it null; only ClearListItems checks for
    /// that.
    /// </summary>
    public ArrayList Items;
    public Component[] ScriptCompount;
	
	void Awake()
	{
        Items = new ArrayList();
    }

    // Use this for initialization
    void Start () {
	
	}

    // Update is called once per frame
    void Update () {
        // Setting RandomItemSet, for example in the Inspector, rebuilds the list once with a
        // random number of items and then clears the flag.
        if(RandomItemSet)
        {
            RandomItemSet = false;
            RandomItem();
        }
        if(m_bAdjustTable)
        {
            m_bAdjustTable = false;
            TableReposition();
        }
    }
	
    void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
    protected void AddItem()
    {
        if (ItemReference == null) return;

        GameObject scriptObj = NGUITools.AddChild(List, ItemReference);

        Component corectComponent;
        foreach(Component setScript in ScriptCompount)
        {
            corectComponent = FindExitingComponent(scriptObj, setScript);
            if(corectComponent != null)
            {
                CopyComponentInfo(corectComponent, setScript);
            }
            else
            {
                CopyComponent(scriptObj, setScript);
            }
        }
        
        // The name is the item's index written twice with an underscore between, so the first item
        // is "0_0" and the third is "2_2".
        scriptObj.name = Items.Count.ToString() + '_' + Items.Count.ToString();

        Items.Add(scriptObj);
		
        TableReposition();
    }

    public GameObject AddListItem()
    {
        if (ItemReference == null) return null;

        GameObject scriptObj = NGUITools.AddChild(List, ItemReference);

        Component corectComponent;
        foreach (Component setScript in ScriptCompount)
        {
            corectComponent = FindExitingComponent(scriptObj, setScript);
            if (corectComponent != null)
            {
                CopyComponentInfo(corectComponent, setScript);
            }
            else
            {
                CopyComponent(scriptObj, setScript);
            }
        }

		// Unlike AddItem, this does not reposition the list, so callers have to call
		// TableReposition or set AdjustTable after adding items. A bar control that has no
		// EventReceiver is pointed at this object.
		UIContactInfoBarControl infoBar_Control = scriptObj.gameObject.GetComponent<UIContactInfoBarControl>();
		if (infoBar_Control != null && infoBar_Control.EventReceiver == null)
		{
			infoBar_Control.EventReceiver = this.gameObject;
		}
		
		scriptObj.name = Items.Count.ToString() + '_' + Items.Count.ToString();

        Items.Add(scriptObj);

        return scriptObj;
    }

    public void AddItemWithObject(object item_object)
    {
        if (ItemReference == null) return;

        GameObject scriptObj = NGUITools.AddChild(List, ItemReference);

        Component corectComponent;
        foreach (Component setScript in ScriptCompount)
        {
            corectComponent = FindExitingComponent(scriptObj, setScript);
            if (corectComponent != null)
            {
                CopyComponentInfo(corectComponent, setScript);
            }
            else
            {
                CopyComponent(scriptObj, setScript);
            }
        }

        // The item gets its index, then the caller's object, by message; DontRequireReceiver lets
        // items without these methods go on silently.
        scriptObj.SendMessage("SetListIndex", Items.Count, SendMessageOptions.DontRequireReceiver);
        scriptObj.SendMessage("ShowItem", item_object, SendMessageOptions.DontRequireReceiver);

        Items.Add(scriptObj);

        TableReposition();
    }

    /// <summary>
    /// The item is reparented and gets the ScriptCompount copies, but it is neither added to Items
    /// nor repositioned, so ClearItems and ClearListItems do not remove it.
    /// </summary>
    public void AddGameObjectToGrid(GameObject item)
    {
        item.transform.parent = List.transform;
        item.transform.localScale = new Vector3(1f, 1f, 1f);
        item.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        Component corectComponent;
        foreach (Component setScript in ScriptCompount)
        {
            corectComponent = FindExitingComponent(item, setScript);
            if (corectComponent != null)
            {
                CopyComponentInfo(corectComponent, setScript);
            }
            else
            {
                CopyComponent(item, setScript);
            }
        }
    }

    public void AddObjectToList(GameObject item)
    {
        item.transform.parent = List.transform;
        item.transform.localScale = new Vector3(1f, 1f, 1f);
        item.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        Items.Add(item);

        TableReposition();
    }

    public void AddObjectsToList(List<GameObject> items)
    {
        for(int i = 0;i < items.Count;i++)
        {
            items[i].transform.parent = List.transform;
            items[i].transform.localScale = new Vector3(1f, 1f, 1f);
            items[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            Items.Add(items[i]);
        }

        TableReposition();
    }

    public void AddObjectsToList(List<GameObject> items, Vector3 move)
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].transform.parent = List.transform;
            items[i].transform.localScale = new Vector3(1f, 1f, 1f);
            items[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            Items.Add(items[i]);
        }

        TableReposition();

        // The shift comes after TableReposition because the layout would otherwise overwrite it.
        // For example, with move.x 50, an item laid out at x 120 ends at x 170, and y and z are
        // kept.
        for(int i = 0;i < items.Count;i++)
        {
            items[i].transform.localPosition = new Vector3(items[i].transform.localPosition.x + move.x,
                                            items[i].transform.localPosition.y,
                                            items[i].transform.localPosition.z);
        }

    }

    private Component FindExitingComponent(GameObject target, Component com)
    {
        // Searches the target and its children by exact runtime type, so a match nested lower in
        // the clone is filled instead of a new component being added on the root.
        Component corectComponent = target.GetComponentInChildren(com.GetType());
        return corectComponent;
    }

    private void CopyComponent(GameObject targrt, Component copyItem)
    {
        Component targetItem = targrt.AddComponent(copyItem.GetType());

        CopyComponentInfo(targetItem, copyItem);
    }

    private void CopyComponentInfo(Component targetItem, Component copyItem)
    {
        // GetFields with no binding flags returns only public fields, so private state and
        // properties are not copied. Reference fields copy the reference itself, so the clone
        // shares those objects with the template.
        foreach (var field in copyItem.GetType().GetFields())
        {
            field.SetValue(targetItem, field.GetValue(copyItem));
        }
    }

    private void RandomItem()
    {
        ClearItems();
        
        // The integer Random.Range leaves out the maximum, so the defaults give 10 to 19 items.
        int randomSize = UnityEngine.Random.Range(RandomRangeMin, RandomRangeMax);

        for (int i = 0;i < randomSize;i++)
        {
            AddItem();
        }

        TableReposition();
    }
	
    protected string CompountCheck(GameObject com)
    {
        string result = string.Empty;

        // Both checks run, so an object with both a UIGrid and a UITable reports "UITable". An
        // object with neither returns an empty string, and TableReposition then does nothing.
        if (com.GetComponent<UIGrid>() != null)
        {
            result = "UIGrid";
        }
        if (com.GetComponent<UITable>() != null)
        {
            result = "UITable";
        }

        return result;
    }

    protected void ClearItems()
    {
        if (Items.Count != 0)
        {
            foreach (GameObject Item in Items)
            {
                // Destroy is carried out at the end of the frame, so the old children still exist
                // when TableReposition runs below.
                Destroy(Item);
            }
            Items.Clear();
        }

        TableReposition();
    }

    public void ClearListItems()
    {
        if (Items == null) return;

        if (Items.Count != 0)
        {
            foreach (GameObject Item in Items)
            {
                // DestroyImmediate removes the children at once, so the reposition that follows
                // lays out only what remains.
                DestroyImmediate(Item);
            }
            Items.Clear();
        }

        TableReposition();
    }

    public void TableReposition()
    {
        string CompountName = CompountCheck(List);
        if (CompountName == "UIGrid")
        {
            UIGrid grid = List.GetComponent<UIGrid>();
            grid.repositionNow = true;
            grid.Reposition();
        }
        else if (CompountName == "UITable")
        {
            UITable table = List.GetComponent<UITable>();
            table.repositionNow = true;
            table.Reposition();
        }
    }

    private void TableSortOn()
    {
        string CompountName = CompountCheck(List);
        if (CompountName == "UIGrid")
        {
            UIGrid grid = List.GetComponent<UIGrid>();
            grid.sorted = true;

        }
        else if (CompountName == "UITable")
        {
            UITable table = List.GetComponent<UITable>();
            table.sorted = true;
        }
    }

    /// <summary>
    /// Write-only, and assigning any value, true or false, schedules a single TableReposition in
    /// the next Update.
    /// </summary>
    public bool AdjustTable
    {
        set{m_bAdjustTable = true;}
    }
}
