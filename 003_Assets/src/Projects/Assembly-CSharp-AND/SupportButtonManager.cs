/*
 * Each frame clamps type to 0 or 1. When randomType is set it clears the flag and draws 0 or 1,
 * since Random.Range's int upper bound is exclusive; on 1 it relabels the child named Name and
 * passes 1 to this object's UIIntParameterMessage.
 */
using UnityEngine;

public class SupportButtonManager: MonoBehaviour 
{
	public int type;
	public bool randomType;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);	
	}
	// Update is called once per frame
	void Update () 
	{
		if(type > 1)
			type = 1;
		if(type < 0)
			type = 0;
		
		if(randomType)
		{
			randomType = false;
			type = Random.Range(0, 2);
			if(type != 0)
			{		
				ChangeName("Volunteer!");
				ChangeFunctionParameter(type);
			}
		}
	}
	
	void ChangeName(string strName)
	{
		GameObject NameObject = null;
			
		// Only direct children are searched, and the first one named Name wins.
		for(int i=0; i<transform.GetChildCount(); i++)
		{
			if(transform.GetChild(i).name == "Name")
			{
				NameObject = transform.GetChild(i).gameObject;
				break;
			}
		}
		
		UILabel label = NameObject.GetComponent<UILabel>();
		label.text = strName;
	}
	
	void ChangeFunctionParameter(int parameter)
	{
		UIIntParameterMessage message = this.gameObject.GetComponent<UIIntParameterMessage>();
		message.functionParameter = parameter;
	}
}
