/*
 * Persistent component reached through Inst, which on first use loads the Main prefab from
 * Resources, keeps it across scenes and attaches an AppStore to a #Daemon object. After Start it
 * handles AssetModel errors: load errors are marked handled at once, while a retry error waits on
 * a one-button message box. Once Inst has run, it forces a garbage collection every gcInterval
 * seconds.
 */
using UnityEngine;

using System;
using System.Xml.Serialization;
using LitJson;
using Game;
public class Main : MonoBehaviour {
	static Main	main = null;
	
	float curGCInterval;
	bool bGCing;

	public float gcInterval=2;
	public GameObject MessageBoxRef;
	GameObject MsgBox = null;
	HPBar hpBar=null;
    
	public static Main Inst()    
	{
		if( main == null )    	{
	        GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("Main") );
			DontDestroyOnLoad( go );
            main = go.GetComponent<Main>();
            main.CreateAppStore();
		} 
		
        return main;
	}

	void Start () {
        AssetModel.Instance.errorCallback = OnAssetModelLoadError;
        AssetModel.Instance.retryErrorCallback = OnAssetModelRetryError;
	}
	
	public HPBar GetPlayerHpPresent(){
		if( hpBar == null ){
			hpBar= (GameObject.FindObjectOfType( typeof(JewelBoard) ) as JewelBoard ).hpBar;
		}
		return hpBar; 
	}
	
	void CreateAppStore()
	{
		Daemon.Instance.ToString();
		GameObject go = GameObject.Find("#Daemon");
		if (go == null){
			go = new GameObject("#Daemon");
		}
		go.AddComponent<AppStore>();
		DontDestroyOnLoad(go);
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint(this);
    }
 
	
	void Update () {
		if( main != null ){
			// Frame time accumulates; with gcInterval 2, collection runs on the first frame past 2
			// seconds, then the timer restarts.
			if( (curGCInterval+=Time.deltaTime) > gcInterval ){
				curGCInterval = 0;
				GC.Collect();
			}
		}
	}

    public void OnAssetModelRetryError(UnityEngine.Object asset, AssetModel.ErrorHandler handler)
    {
		// Only one box is shown at a time; a retry error arriving meanwhile is marked handled
		// without asking the user.
		if( MsgBox == null ){
		
	        UIMessageBoxInfo info = new UIMessageBoxInfo();
	
	        info.isSingle = true;
			info.title = Game.StaticData.Instance.FindStringOffline( 4 ); 
			info.inforation =Game.StaticData.Instance.FindStringOffline( 6 ); 
			info.singleBthstring =Game.StaticData.Instance.FindStringOffline( 8 ); 
	
			MsgBox= NGUITools.AddChild( GameObject.FindGameObjectWithTag( "UIAnchor" ), MessageBoxRef );
			UIMessageBox un=MsgBox.GetComponent<UIMessageBox>();
			Transform trans=un.gameObject.transform;
			trans.localPosition=new Vector3(0,0,-600);
	        un.Handler = handler;
	        un.SingleBtnFunction = OnLoadErrorMessageBoxClicked;
			un.ShowMesageBox( info );
		}else{
			
			handler.handled = true;
		}
    }

    public void OnAssetModelLoadError(UnityEngine.Object asset, AssetModel.ErrorHandler handler)
    {
        handler.handled = true;
    }

    void OnLoadErrorMessageBoxClicked()
    {
		// Uses the handler stored on the box, which is the one from the error that opened it.
		AssetModel.ErrorHandler errorhandler=(AssetModel.ErrorHandler)(MsgBox.GetComponent<UIMessageBox>().Handler);
        errorhandler.handled = true;
		Destroy( MsgBox );
    }
}
