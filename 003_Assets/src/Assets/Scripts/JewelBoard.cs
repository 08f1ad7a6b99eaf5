/*
 * Drives one draggable jewel on a board held by the static JB. Clicking lifts the jewel above the
 * others and leaves a fade ghost, and the static CurrentMovingJewel lets only one jewel be held at
 * a time. While a jewel is held, LateUpdate clamps its position to the board area. Swap, run on an
 * idle jewel with the held one, exchanges their grid cells, animates the idle jewel and starts the
 * countdown on the first swap. Releasing snaps the held jewel to its cell and reports the turn to
 * JB if the jewel moved.
 */
using UnityEngine;

public class Jewel : MonoBehaviour {
	private int _m_Posid = 0;
	private int _m_prevPosid = -1;
	
	public bool Enable = true;
	public bool isClicked = false;
	public int m_jewelType = 0;
	public static JewelBoard JB;
	public static Jewel CurrentMovingJewel;
	public GameObject fade;
	public bool bDestroy = false;
	
	public static bool m_bFirstSwap = false;
	public static int UpperDepth = 11;
	public static int LowerDepth = 10;
	
	private static Vector2 X_MaxMin = new Vector2(530.0f, -1.0f);
	private static Vector2 Y_MaxMin = new Vector2(-1.0f, -425.0f);
	public DragibleJewel dragibleJewel;
	void Awake()
	{

		shakeObj = GetComponentInChildren<ShakeObject>();
	}

	void Start () {
		GetComponentInChildren<UIWidget>().depth = LowerDepth;
		SwapAnim = GetComponentInChildren<Animation>();
	}
	
	void OnDestroy(){
        MRelease.ClearAllObjectPoint(this);
	}

	private ShakeObject shakeObj;
	
	public int JewelType{
		set{
			m_jewelType = value;
			// Reassigning SPType to itself reruns its setter, so the sprite matches the new type.
			SPType = SPType; //Refresh texture and special SFX
		}
		get{return m_jewelType;}
	}
	
	public void ShakeJewel()
	{
		if(!swapping)
			shakeObj.Shake();
	}

	private SpecialType m_jewelSPType = SpecialType.Base;
	public SpecialType SPType{
		set{
			// Base sets the plain sprite, and Five also attaches that type's effect object; any
			// other value only rescales the sprite to the grid size.
			switch(value)
			{
				case SpecialType.Base:
						SpecialSFX( JB.JewelType[m_jewelType].name);
						break;
				case SpecialType.Five:
						SpecialSFX(JB.SPJewelType_5[m_jewelType]);
						break;
				default:
					break;
			}

			UISprite sprite = gameObject.GetComponentInChildren<UISprite>();
			sprite.gameObject.transform.localScale = new UnityEngine.Vector3(JB.GridSize, JB.GridSize, 1);
			m_jewelSPType = value;
		}
		get{return m_jewelSPType;}
	}
	
	
	private void SpecialSFX(string textureName)
	{
		gameObject.GetComponentInChildren<UISprite>().spriteName = textureName;
	}
	
	public Specialformat m_jewelSPFormat;
	private GameObject _SPSFX = null;
	private void SpecialSFX(GameObject SFX)
	{
		UISprite sprite = gameObject.GetComponentInChildren<UISprite>();
		sprite.spriteName = JB.JewelType[m_jewelType].name;

		// The previously attached effect is destroyed before the new one takes its place.
		Destroy(_SPSFX);
		_SPSFX = (GameObject)Instantiate(SFX);
		_SPSFX.transform.parent = sprite.gameObject.transform;
		_SPSFX.transform.localPosition = UnityEngine.Vector3.zero;
	}

	
	public void ResetprevPosid()
	{
		_m_prevPosid = -1;
	}
	
	public int PosID{
		
		set{
			// After ResetprevPosid, the first assignment sets both values to the new cell; later
			// assignments keep the cell before the last move, so reset, 5, 6, 7 leaves PrevPosID 6
			// and PosID 7.
			if(_m_prevPosid != -1)
			{
				_m_prevPosid = _m_Posid;
			}
			else
				_m_prevPosid = value;
			_m_Posid = value;
		}
		get{
			return _m_Posid;
		}
	}
	
	public int PrevPosID{
		get{
		
			return _m_prevPosid;
		
		}
		
	}
	
	public void JewelOnClick() {
		if(!dragibleJewel.enabled)
			return;
		// Only one jewel can be picked up at a time; its widget is raised to UpperDepth and nudged
		// 10 units up.
		if(CurrentMovingJewel == null)
		{
			m_bFirstSwap = false;
			isClicked = true;
			fade = JB.GenerateFadeJewel(this.gameObject);
			CurrentMovingJewel = this;
			UIWidget uiwidget = (UIWidget)GetComponentInChildren<UIWidget>();
			uiwidget.depth = UpperDepth;
			uiwidget.gameObject.transform.localPosition = new Vector3(0.0f,10.0f,0.0f);
		}
	}
	
	public void JewelOnRealse() {
		// Cleared before the enabled check, so a disabled jewel still releases the hold.
		CurrentMovingJewel = null;
		if (!dragibleJewel.enabled)
		{
			return;
		}
		isClicked = false;
		JB.SetGridPos(GetComponent<Jewel>().PosID);
		JB.StopCountDown();
		UIWidget uiwidget = (UIWidget)GetComponentInChildren<UIWidget>();
		if(uiwidget)
		{
			uiwidget.depth = LowerDepth;
			uiwidget.gameObject.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		}
		NGUITools.Destroy(fade);
		if (JB.EnableCalculateCombo)
		{
			// The turn ends only when combo counting is on, the case check passes or is switched
			// off, and the jewel sits in a different cell from PrevPosID.
			if(!JB.EnableCalculateComboCase || JB.CheckCalculateComboCase(_m_Posid))
			{
				if (_m_prevPosid != _m_Posid)
				{
					JB.OnPlayerDone();
				}
			}
		}
		
	}
	
	/// <summary>
	/// Both move callbacks remove the finished tweens, restore opaque white and snap the jewel to
	/// its cell; they differ only in which JB handler they notify.
	/// </summary>
	void OnMoveFinished () {
		Destroy(GetComponent<TweenPosition>());
		JB.OnGridMoveFinished();
		UISprite sprite = gameObject.GetComponentInChildren<UISprite>();
		sprite.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
		Destroy(GetComponent<TweenColor>());
		JB.SetGridPos(_m_Posid);
	}

	void OnFillMoveFinished () {
		Destroy(GetComponent<TweenPosition>());
		JB.OnGridFillMoveFinished();
		UISprite sprite = gameObject.GetComponentInChildren<UISprite>();
		sprite.color = new Color(1.0f, 1.0f, 1.0f,1.0f);
		Destroy(GetComponent<TweenColor>());
		JB.SetGridPos(_m_Posid);
	}
	
	public void suspendSwapFinish(float duration) {
		// Runs OnSwapFinished after duration seconds; until then, a swapping flag set by Swap
		// keeps ShakeJewel from acting.
		Invoke("OnSwapFinished", duration);
	}
	bool swapping = false;
	void OnSwapFinished() {
		swapping = false;
		JB.MoveToPosID(this);
	}
	
	public Animation SwapAnim = null;
	public void Swap (Jewel other) {
		// Only an enabled jewel that is not held reacts, and only when the other jewel is the held
		// one.
		if (isClicked == false && Enable == true)
		{
			Jewel otherJewel = other;
			if (otherJewel.isClicked == false)
				return;
			
			swapping = true;

			JB.SwapGridFull(PosID, otherJewel.PosID);
			
			JB.MoveToPosID(this,JB.JewelSwapDuration);
			if(otherJewel.fade != null)
	        	JB.MoveToPos(otherJewel.fade, gameObject.transform.localPosition, JB.JewelSwapDuration);
		
			if (m_bFirstSwap == false)
			{
				JB.StartCountDown();
				m_bFirstSwap = true;
			}
		}
	}
	
	
	void LateUpdate()
	{
		if(isClicked)
		{
			Vector3 objPos=gameObject.transform.localPosition;
			// LateUpdate runs after every Update, so this clamp applies after any movement in the
			// frame: x stays within -1..530 and y within -425..-1, and a drag to x 600 stops at
			// 530.
			if(objPos.x > X_MaxMin.x)
			{
				objPos.x = X_MaxMin.x;		
			}
			if(objPos.x < X_MaxMin.y)
			{
				objPos.x = X_MaxMin.y;		
			}
			if(objPos.y > Y_MaxMin.x)
			{
				objPos.y = Y_MaxMin.x;		
			}
			if(objPos.y< Y_MaxMin.y)
			{
				objPos.y = Y_MaxMin.y;		
			}
			gameObject.transform.localPosition = new Vector3(objPos.x, objPos.y, gameObject.transform.localPosition.z);
		}
		
	}
	
	
}
