/*
 * Each enable makes the next Update send the named message with its int parameter to the target,
 * or to this GameObject if none is set, and optionally to all its descendants.
 */
using UnityEngine;
using System.Collections;

public class AnimationManager : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public int functionParameter;
	public bool includeChildren ;
	public int DelayTime = 20;
	private bool _enable = false;
	
	void Start()
	{		
		StartCoroutine("Delay");  
	}
	
	void OnDestroy()  
	{
		MRelease.ClearAllObjectPoint(this);
	}
	void Update()
	{
		if(_enable)
		{
			// The flag is cleared before sending, so each enable causes one send.
			_enable = false;
			StartCoroutine(Delay());  
			SendMessage();
		}	
	}
	void OnEnable()  
	{
		_enable = true;
	}
	IEnumerator Delay()  
	{
	yield return new WaitForSeconds(3.0f);
	Debug.Log("DelayWork");
	}
		
	void SendMessage()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		
		if (target == null) target = gameObject;
		
		if (includeChildren)
		{
			// The target's own Transform is in this array, so the target receives the message too.
			var transforms = target.GetComponentsInChildren<Transform>();
			
			for (int i = 0, imax = transforms.Length; i < imax; ++i)
			{
				var t = transforms[i];
				t.gameObject.SendMessage(functionName, functionParameter, SendMessageOptions.DontRequireReceiver);
			}
		}
		else target.SendMessage(functionName, functionParameter, SendMessageOptions.DontRequireReceiver);
	}
}
