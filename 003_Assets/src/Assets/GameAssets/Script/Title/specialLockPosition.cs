/*
 * Moves an object's position limits through a sequence of stages. Start attaches a fresh
 * lockPosition using the first constraint pair. In each frame, once the local position is within
 * 15 units of the current target on both axes, the next constraint pair is copied into that
 * component.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class constrainSet
{
	public Vector2 x,y ;
}
public class specialLockPosition : MonoBehaviour {
	public List<Vector2> targetPosList = new List<Vector2>();
	public List<constrainSet> constrainList = new List<constrainSet>();
	int currentIndex;
	lockPosition lp;
	public void Start()
	{
		currentIndex = 0;
		if (constrainList.Count>0){
			Destroy(lp);
			lp = gameObject.AddComponent<lockPosition>();
			lp.X_MaxMin=constrainList[currentIndex].x;
			lp.Y_MaxMin=constrainList[currentIndex].y;
		}
	}
	void Update () {
		if (currentIndex<targetPosList.Count)
		{
			if (Mathf.Abs(targetPosList[currentIndex].x- this.gameObject.transform.localPosition.x)<=15)
			{
				if (Mathf.Abs(targetPosList[currentIndex].y- this.gameObject.transform.localPosition.y)<=15)
				{
					// Example: target (100,0) and position (110,-5) are both within 15 units, so
					// the index advances; when no constraint pair remains, the last limits stay in
					// place.
					currentIndex++;
					if (currentIndex < constrainList.Count)
					{
						lp.X_MaxMin=constrainList[currentIndex].x;
						lp.Y_MaxMin=constrainList[currentIndex].y;
					}
				}
			}
		}
	}
	void OnDestroy(){
		Destroy(lp);
		MRelease.ClearAllObjectPoint(this);
	}
}
