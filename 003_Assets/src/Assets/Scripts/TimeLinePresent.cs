/*
 * Sizes and places a timeline bar: setting Size copies it to the slider's full size and scales the
 * main bar, both colour bars and the background to match.
 */
using Game;
using UnityEngine;

public class TimeLinePresent : MonoBehaviour {
	public GameTimeLine gameTimeLine;
	public GameObject BackGround;
	Vector2 _size=new Vector2( 0,0 );
	public Vector2 Size{
		set{ 
			_size=value;
			gameTimeLine.GetComponent<UISlider>().fullSize= _size;
			gameTimeLine.mainTimeLine.transform.localScale = new Vector3( _size.x,_size.y,1);
			gameTimeLine.FirstColorTimeLine.transform.localScale = new Vector3( _size.x,_size.y,1);
			gameTimeLine.SecondColorTimeLine.transform.localScale = new Vector3( _size.x,_size.y,1);
			BackGround.transform.localScale=new Vector3( _size.x,_size.y,1);
		}
		get{ return _size;}  
	}
	
	/// <summary>
	/// Offsets the bar down by half the summed heights; hpbarHeight 20 and Size.y 10 give y = -15.
	/// </summary>
	public void AdjustPosition(float hpbarHeight){
		gameObject.transform.localPosition = new Vector3(0,-(hpbarHeight+_size.y)*0.5f,0);
	}
	void OnDestroy(){
		MRelease.ClearAllObjectPoint( this );
	}
}
