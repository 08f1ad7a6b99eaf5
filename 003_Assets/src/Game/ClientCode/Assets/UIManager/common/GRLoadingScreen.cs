/*
 * Runs the loading screen. Each Start method picks a GRLoadingInfo entry, either by the given
 * index or at random from StaticData's list, fills in the picture, title and teaching text, and
 * usually plays slide-in tweens before starting a dot-counting "Loading" label 0.5 s later. Once
 * three dots have shown, m_LoadIngType decides what happens: 0 arms a blinking continue prompt, 1
 * repeats the dots, and any other value raises OnScreenClickEvent. StartLoadingProcess instead
 * hides the screen behind a WaitingPage, loads the picture from cache or server, and ends through
 * an Invoke of StopLoading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

public class GRLoadingScreen : MonoBehaviour 
{
	public delegate void ScreenClick();
	/// <summary>
	/// This is the single exit signal. It is raised by a click once the screen is armed, by the end
	/// of the dot loop for types other than 0 and 1, and by StopLoading.
	/// </summary>
	public ScreenClick OnScreenClickEvent;
	
	public GameObject content;
	public GameObject titleObject;
	public GameObject grLogo;
	public GameObject grPicObject;
	public GameObject grPicSprite;
	public GameObject labelTitle;
	public GameObject teachingScreen;

	public GameObject loadingCat;
	public GameObject loadingLabel;
	public GameObject continuSprite;
	public ObjectStringManager stringManager;

	/// <summary>
	/// Seconds after which StartLoadingProcess invokes StopLoading, whether or not the picture has
	/// arrived.
	/// </summary>
	public float maxWaitSec = 10f;
	
	/// <summary>
	/// True only after ShowContinuSprite runs. Both click handlers ignore input until then, and the
	/// Start methods set it back to false.
	/// </summary>
	private bool m_ClickState = false;
	private string m_LoadingText = "Loading ";
	/// <summary>
	/// Stays at -1 until a loadingType is given. The parameterless StartGRLoadingScreen keeps
	/// whatever value the last call left here.
	/// </summary>
	private int m_LoadIngType = -1;
	private int _titleStrID = -1;

	/// <summary>
	/// Entry chosen by StartLoadingProcess and read by LoadGRLoading and DisplayLoadingScreen. A
	/// download timeout replaces it with entry 1.
	/// </summary>
	private GRLoadingInfo _loadingInfo;
	/// <summary>
	/// Non-null while the spinner page covers the screen. Whichever of DisplayLoadingScreen and
	/// StopLoading runs first removes the page and clears this field, so the other one skips it.
	/// </summary>
	private WaitingPage _waitingPage;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	void OnDestroy () 
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	/// <summary>
	/// Fills the screen like the two-argument StartGRLoadingScreen but plays no tweens. In the GR
	/// case it changes only the logo's sprite name and leaves the logo's active state as it is.
	/// </summary>
	public void StartExistGRLoadingScreen(int index, int loadingType)
	{
		stringManager.ShowStringContent();
		m_ClickState = false;
		m_LoadIngType = loadingType;
		NGUITools.SetActive(loadingCat, false);
		NGUITools.SetActive(loadingLabel, false);
		NGUITools.SetActive(continuSprite, false);
		int gRArtID = index;
		// The index is used directly as a GRLoadingInfo id, and the result is dereferenced at
		// once, so that id must exist in StaticData.
		GRLoadingInfo loadingInfo = Game.StaticData.Instance.FindGRLoadIngInfo(gRArtID);
		grPicSprite.GetComponent<UISprite>().spriteName = loadingInfo.picNamae;
		labelTitle.GetComponent<UILabel>().text = loadingInfo.title;
		teachingScreen.GetComponent<TechingLabelScreen>().ShowTechingLabel(loadingInfo.content);
		// Without GR, the title shows the name string of the current mission result's level, and
		// the logo is switched on with the loading_splogo sprite.
		if(UIPlayerManager.Instance.IsWithGR == false)
		{
			titleObject.GetComponent<StringLoader>().stringID = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID).m_NameStringID;
			titleObject.GetComponent<StringLoader>().ShowString();
			NGUITools.SetActive(grLogo, true);
			grLogo.transform.GetChild(0).GetComponent<UISprite>().spriteName = "loading_splogo";	
		}
		else
		{
			grLogo.transform.GetChild(0).GetComponent<UISprite>().spriteName = "loading_grlogo";	
		}
		StartCoroutine(ShowLoadingItem(0.5f));
	}

	public void StartGRLoadingScreen(int index, int loadingType, int titleStrID)
	{
		// Stores the title id, then runs the two-argument overload.
		_titleStrID = titleStrID;
		StartGRLoadingScreen(index, loadingType);
	}
	
	public void StartGRLoadingScreen(int index, int loadingType)
	{
		stringManager.ShowStringContent();
		m_ClickState = false;
		m_LoadIngType = loadingType;
		NGUITools.SetActive(loadingCat, false);
		NGUITools.SetActive(loadingLabel, false);
		NGUITools.SetActive(continuSprite, false);
		
		int gRArtID = index;
		GRLoadingInfo loadingInfo = Game.StaticData.Instance.FindGRLoadIngInfo(gRArtID);
		grPicSprite.GetComponent<UISprite>().spriteName = loadingInfo.picNamae;
		labelTitle.GetComponent<UILabel>().text = loadingInfo.title;
		teachingScreen.GetComponent<TechingLabelScreen>().ShowTechingLabel(loadingInfo.content);

		
		// The tween's end point is read from the current local position, so the title must be at
		// its resting place when this runs. If a previous tween is still moving it, that
		// mid-flight position becomes the new end point. The title starts 600 units to the left.
		TweenPosition tweenPosition = titleObject.GetComponent<TweenPosition>();
		if(tweenPosition == null)
			tweenPosition = titleObject.AddComponent<TweenPosition>();
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition.duration = 0.5f;
		tweenPosition.to = titleObject.transform.localPosition;
		tweenPosition.from = new Vector3(titleObject.transform.localPosition.x-600, titleObject.transform.localPosition.y, titleObject.transform.localPosition.z);
		tweenPosition.Reset();
		tweenPosition.Play(true);
		
		// The logo drops in from 300 units above its current local position.
		tweenPosition = grLogo.GetComponent<TweenPosition>();
		if(tweenPosition == null)
			tweenPosition = grLogo.AddComponent<TweenPosition>();
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition.duration = 0.5f;
		tweenPosition.to = grLogo.transform.localPosition;
		tweenPosition.from = new Vector3(grLogo.transform.localPosition.x, grLogo.transform.localPosition.y+300, grLogo.transform.localPosition.z);
		tweenPosition.Reset();
		tweenPosition.Play(true);
		
		// The picture grows from zero to unit scale over the same 0.5 s.
		TweenScale tweenScale = grPicObject.GetComponent<TweenScale>();
		if(tweenScale == null)
			tweenScale = grPicObject.AddComponent<TweenScale>();
		tweenScale.method = UITweener.Method.EaseInOut;
		tweenScale.duration = 0.5f;
		tweenScale.from = new Vector3(0, 0, 0);
		tweenScale.to = new Vector3(1, 1, 1);
		tweenScale.Reset();
		tweenScale.Play(true);
		// Only this overload also plays the UIButtonIn clip on content.
		content.animation.Play("UIButtonIn");
		
		if(UIPlayerManager.Instance.IsWithGR == false)
		{
			titleObject.GetComponent<StringLoader>().stringID = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID).m_NameStringID;
			titleObject.GetComponent<StringLoader>().ShowString();
			NGUITools.SetActive(grLogo, true);
			grLogo.transform.GetChild(0).GetComponent<UISprite>().spriteName = "loading_splogo";	
		}
		else
		{
			NGUITools.SetActive(grLogo, true);
			grLogo.transform.GetChild(0).GetComponent<UISprite>().spriteName = "loading_grlogo";	
		}


		// The dots start after 0.5 s, the same as the tween duration, so the label appears once
		// the slide-in has finished.
		StartCoroutine(ShowLoadingItem(0.5f));
	}
	
	public void StartGRLoadingScreen(int loadingType)
	{

		stringManager.ShowStringContent();
		// The title string id is set here, but it is shown only in the non-GR branch below. With
		// GR, the logo is neither switched on nor given a sprite here.
		titleObject.GetComponent<StringLoader>().stringID = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID).m_NameStringID;
		m_ClickState = false;
		m_LoadIngType = loadingType;
		NGUITools.SetActive(loadingCat, false);
		NGUITools.SetActive(loadingLabel, false);
		NGUITools.SetActive(continuSprite, false);

		List<int> loadingIDlist = Game.StaticData.Instance.GetGRLoadingIDList();
		// Random.Range with ints excludes the upper bound, so every id in the list can be picked.
		// An empty list would still index position 0 and throw.
		int index = loadingIDlist[Random.Range(0, loadingIDlist.Count)];
		GRLoadingInfo loadingInfo = Game.StaticData.Instance.FindGRLoadIngInfo(index);
		
		grPicSprite.GetComponent<UISprite>().spriteName = loadingInfo.picNamae;
		labelTitle.GetComponent<UILabel>().text = loadingInfo.title;
		teachingScreen.GetComponent<TechingLabelScreen>().ShowTechingLabel(loadingInfo.content);
		
		
		TweenPosition tweenPosition = titleObject.GetComponent<TweenPosition>();
		if(tweenPosition == null)
			tweenPosition = titleObject.AddComponent<TweenPosition>();
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition.duration = 0.5f;
		tweenPosition.to = titleObject.transform.localPosition;
		tweenPosition.from = new Vector3(titleObject.transform.localPosition.x-600, titleObject.transform.localPosition.y, titleObject.transform.localPosition.z);
		tweenPosition.Reset();
		tweenPosition.Play(true);
		
		tweenPosition = grLogo.GetComponent<TweenPosition>();
		if(tweenPosition == null)
			tweenPosition = grLogo.AddComponent<TweenPosition>();
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition.duration = 0.5f;
		tweenPosition.to = grLogo.transform.localPosition;
		tweenPosition.from = new Vector3(grLogo.transform.localPosition.x, grLogo.transform.localPosition.y+300, grLogo.transform.localPosition.z);
		tweenPosition.Reset();
		tweenPosition.Play(true);
		
		TweenScale tweenScale = grPicObject.GetComponent<TweenScale>();
		if(tweenScale == null)
			tweenScale = grPicObject.AddComponent<TweenScale>();
		tweenScale.method = UITweener.Method.EaseInOut;
		tweenScale.duration = 0.5f;
		tweenScale.from = new Vector3(0, 0, 0);
		tweenScale.to = new Vector3(1, 1, 1);
		tweenScale.Reset();
		tweenScale.Play(true);
		
		if(UIPlayerManager.Instance.IsWithGR == false)
		{
			titleObject.GetComponent<StringLoader>().stringID = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID).m_NameStringID;
			titleObject.GetComponent<StringLoader>().ShowString();
			NGUITools.SetActive(grLogo, true);
		}
		StartCoroutine(ShowLoadingItem(0.5f));
	}
	
	/// <summary>
	/// 显示
	/// </summary>
	public void StartGRLoadingScreen()
	{
		
		// Follows the same flow as the one-argument overload, but m_LoadIngType keeps its previous
		// value. On a fresh screen that value is -1, so the dot loop ends by raising
		// OnScreenClickEvent.
		stringManager.ShowStringContent();
		titleObject.GetComponent<StringLoader>().stringID = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID).m_NameStringID;
		m_ClickState = false;
		NGUITools.SetActive(loadingCat, false);
		NGUITools.SetActive(loadingLabel, false);
		NGUITools.SetActive(continuSprite, false);
		
		List<int> loadingIDlist = Game.StaticData.Instance.GetGRLoadingIDList();
		int index = loadingIDlist[Random.Range(0, loadingIDlist.Count)];
		GRLoadingInfo loadingInfo = Game.StaticData.Instance.FindGRLoadIngInfo(index);
		
		grPicSprite.GetComponent<UISprite>().spriteName = loadingInfo.picNamae;
		labelTitle.GetComponent<UILabel>().text = loadingInfo.title;
		teachingScreen.GetComponent<TechingLabelScreen>().ShowTechingLabel(loadingInfo.content);
		
		
		TweenPosition tweenPosition = titleObject.GetComponent<TweenPosition>();
		if(tweenPosition == null)
			tweenPosition = titleObject.AddComponent<TweenPosition>();
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition.duration = 0.5f;
		tweenPosition.to = titleObject.transform.localPosition;
		tweenPosition.from = new Vector3(titleObject.transform.localPosition.x-600, titleObject.transform.localPosition.y, titleObject.transform.localPosition.z);
		tweenPosition.Reset();
		tweenPosition.Play(true);
		
		tweenPosition = grLogo.GetComponent<TweenPosition>();
		if(tweenPosition == null)
			tweenPosition = grLogo.AddComponent<TweenPosition>();
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition.duration = 0.5f;
		tweenPosition.to = grLogo.transform.localPosition;
		tweenPosition.from = new Vector3(grLogo.transform.localPosition.x, grLogo.transform.localPosition.y+300, grLogo.transform.localPosition.z);
		tweenPosition.Reset();
		tweenPosition.Play(true);
		
		TweenScale tweenScale = grPicObject.GetComponent<TweenScale>();
		if(tweenScale == null)
			tweenScale = grPicObject.AddComponent<TweenScale>();
		tweenScale.method = UITweener.Method.EaseInOut;
		tweenScale.duration = 0.5f;
		tweenScale.from = new Vector3(0, 0, 0);
		tweenScale.to = new Vector3(1, 1, 1);
		tweenScale.Reset();
		tweenScale.Play(true);
		
		if(UIPlayerManager.Instance.IsWithGR == false)
		{
			titleObject.GetComponent<StringLoader>().stringID = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID).m_NameStringID;
			titleObject.GetComponent<StringLoader>().ShowString();
			NGUITools.SetActive(grLogo, true);
		}
		StartCoroutine(ShowLoadingItem(0.5f));
	}
	
	private IEnumerator ShowLoadingItem(float waitSec)
	{
		// After the wait, the cat and the label appear with the bare text before the first dot.
		yield return new WaitForSeconds(waitSec);
		NGUITools.SetActive(loadingCat, true);
		NGUITools.SetActive(loadingLabel, true);
		loadingLabel.GetComponent<UILabel>().text = m_LoadingText;
		StartCoroutine(StartLoadingAnimation(0));
	}
	
	/// <summary>
	/// Each step waits 1 s, then shows index+1 dots: index 0 gives "Loading ." and index 2 gives
	/// "Loading ...". The call with index 3 does not wait, so the end branch runs about 3 s after
	/// the chain starts. Every step starts a new coroutine, and StopAllCoroutines cancels the whole
	/// chain.
	/// </summary>
	private IEnumerator StartLoadingAnimation(int index)
	{
		if(index >= 3)
		{
			if(m_LoadIngType == 0)
			{
				ShowContinuSprite();
			}
			else if(m_LoadIngType == 1)
			{
				// Type 1 restarts from one dot straight away, so the label loops until something
				// stops the coroutines.
				StartCoroutine(StartLoadingAnimation(0));
			}
			else
			{
				if(OnScreenClickEvent != null)
				{
					OnScreenClickEvent();
				}
			}
		}
		else
		{
			yield return new WaitForSeconds(1f);
			string loadingText = m_LoadingText;
			for(int i = 0; i <= index; ++i)
			{
				loadingText = loadingText + ".";
			}
			loadingLabel.GetComponent<UILabel>().text = loadingText;
			StartCoroutine(StartLoadingAnimation(index+1));
		}
	}

	/// <summary>
	/// Restarts the dot count from one dot, and m_LoadIngType again decides what happens after
	/// three.
	/// </summary>
	public void ResetLoadingState()
	{
		StartCoroutine(StartLoadingAnimation(0));
	}
	
	private void ShowContinuSprite()
	{
		NGUITools.SetActive(loadingCat, false);
		NGUITools.SetActive(loadingLabel, false);
		NGUITools.SetActive(continuSprite, true);
		
		// A TweenColor is added on first use and reused on later calls. Its alpha ping-pongs
		// between 1 and 0 every 0.5 s, making the prompt blink.
		TweenColor tweenColor = continuSprite.GetComponent<TweenColor>();
		if(tweenColor == null)
			tweenColor = continuSprite.AddComponent<TweenColor>();
		tweenColor.method = UITweener.Method.EaseInOut;
		tweenColor.style = UITweener.Style.PingPong;
		tweenColor.from = new Color(1f, 1f, 1f, 1f);
		tweenColor.to = new Color(1f, 1f, 1f, 0f);
		tweenColor.duration = 0.5f;
		tweenColor.Reset();
		tweenColor.Play(true);
		
		m_ClickState = true;
	}

	/// <summary>
	/// NGUI sends OnClick to this object's collider. The click is passed on only after
	/// ShowContinuSprite has armed the screen.
	/// </summary>
	void OnClick()
	{
		if(m_ClickState == true)
		{
			if(OnScreenClickEvent != null)
			{
				OnScreenClickEvent();
			}
		}
	}

	/// <summary>
	/// Applies the same gate as OnClick to the OnScreenClick message.
	/// </summary>
	void OnScreenClick()
	{
		if(m_ClickState == true)
		{
			if(OnScreenClickEvent != null)
			{
				OnScreenClickEvent();
			}
		}
	}

	/// <summary>
	/// Used for in mission the entering battle loading, will randomize and then preparing for loading
	/// </summary>
	public void StartLoadingProcess()
	{
		stringManager.ShowStringContent();

		titleObject.GetComponent<StringLoader>().stringID = Game.StaticData.Instance.FindLevelInfo(UIPlayerManager.Instance.MissionResult.m_InfoID).m_NameStringID;
		titleObject.GetComponent<StringLoader>().ShowString();
		
		m_ClickState = false;
		NGUITools.SetActive(loadingCat, false);
		NGUITools.SetActive(loadingLabel, false);
		NGUITools.SetActive(continuSprite, false);
		// The screen parts stay hidden while the WaitingPage spinner shows at z -50.
		EnableScreenObjs(false);	

		List<int> loadingIDlist = Game.StaticData.Instance.GetGRLoadingIDList();
		int index = loadingIDlist[Random.Range(0, loadingIDlist.Count)];
		_loadingInfo = Game.StaticData.Instance.FindGRLoadIngInfo(index);
		_waitingPage = WaitingPage.ShowLoadingPage(this.gameObject, new Vector3(0, 0, -50), false);

		this.StartCoroutine(LoadGRLoading(_loadingInfo.picNamae));
		// Invoke calls StopLoading by name after maxWaitSec even if the picture is shown earlier,
		// so this screen lasts that long at most.
		this.Invoke("StopLoading", maxWaitSec);
	}

	public void StartEnterBattleProcess()
	{
		EnableScreenObjs(false);	
		NGUITools.SetActive(continuSprite, false);		
		_waitingPage = WaitingPage.ShowLoadingPage(this.gameObject, new Vector3(0, 0, -50), true);

		// The battle-entry path skips the picture and ends 0.3 s later through the same
		// StopLoading.
		this.Invoke("StopLoading", 0.3f);
	}

	private IEnumerator LoadGRLoading(string fileName)
	{
		// A cached texture is shown in the same frame with no download.
		if(AssetModel.Instance.IsAssetExisted(_loadingInfo.picNamae))
		{
			Texture2D loadingTexture = AssetModel.Instance.GetAsset(_loadingInfo.picNamae) as Texture2D;
			DisplayLoadingScreen(loadingTexture);
		}
		else
		{
			// The URL is built by removing every "tables" from TableURL and appending
			// GRLoadingArt/, the file name and .png. For example, "base/tables" becomes
			// "base/GRLoadingArt/pic.png".
			string url = ServerAssist.Instance.TableURL;
			url = url.Replace("tables", string.Empty);
			url = url + "GRLoadingArt/";
			WWW www = new WWW(url + fileName + ".png");
			float elapsedTime = 0.0f;
			bool bTimeout = false;
			// Polls once per frame, adding each frame's time. After 3 s of accumulated time the
			// download is abandoned.
			while(!www.isDone)
			{
				elapsedTime += Time.deltaTime;
				if (elapsedTime >= 3.0f)
				{
					bTimeout = true;
					break;
				}
				yield return null;
			}
			if(bTimeout)
			{
				// On timeout, the text switches to entry 1 and a picture bundled under Resources
				// is displayed.
				_loadingInfo = Game.StaticData.Instance.FindGRLoadIngInfo(1);
				Texture2D loadingTexture = Resources.Load("Localization/loading_pic", typeof(Texture2D)) as Texture2D;
				DisplayLoadingScreen(loadingTexture);
			}			
			else if (string.IsNullOrEmpty(www.error))
			{	
				// A successful download is cached under fileName, so the next run takes the cached
				// branch.
				AssetModel.Instance.AddAsset(fileName, www.texture);				
				DisplayLoadingScreen(www.texture);
			}
			else
			{
				// On error only a warning is logged. The waiting page then stays until the
				// StopLoading invoke fires.
				Debug.LogWarning(www.error);
			}
		}		
		yield return null;
	}

	private void DisplayLoadingScreen(Texture texture)
	{
		// Removes the spinner, restores the screen parts, fills in the text and puts the texture
		// on the picture object.
		if(_waitingPage != null)
		{
			_waitingPage.RemoveWaitingPage();
			_waitingPage = null;
		}

		EnableScreenObjs(true);
		labelTitle.GetComponent<UILabel>().text = _loadingInfo.title;
		teachingScreen.GetComponent<TechingLabelScreen>().ShowTechingLabel(_loadingInfo.content);

		// A new UITexture component is added to grPicSprite on every call.
		UITexture loadingTexture = grPicSprite.AddComponent<UITexture>();
		string rendererName = Game.ShaderReplace.GetRendererName();
		// The shader is set unless the renderer name contains "GC1000", in which case the
		// component's default shader is kept.
		if( rendererName.IndexOf("GC1000") < 0 )
		{
			loadingTexture.shader = Shader.Find("Unlit/Transparent Colored");;
		}
		loadingTexture.mainTexture = texture;
		NGUITools.SetActive(loadingCat, true);
		NGUITools.SetActive(loadingLabel, true);
		SetupScreenAnimation();
	}

	private void SetupScreenAnimation()
	{
		// Restarts the title and logo tweens in the same way as the Start methods. The picture's
		// TweenScale only has its range set in this method.
		TweenPosition tweenPosition = titleObject.GetComponent<TweenPosition>();
		if(tweenPosition == null)
			tweenPosition = titleObject.AddComponent<TweenPosition>();
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition.duration = 0.5f;
		tweenPosition.to = titleObject.transform.localPosition;
		tweenPosition.from = new Vector3(titleObject.transform.localPosition.x-600, titleObject.transform.localPosition.y, titleObject.transform.localPosition.z);
		tweenPosition.Reset();
		tweenPosition.Play(true);
		
		tweenPosition = grLogo.GetComponent<TweenPosition>();
		if(tweenPosition == null)
			tweenPosition = grLogo.AddComponent<TweenPosition>();
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition.duration = 0.5f;
		tweenPosition.to = grLogo.transform.localPosition;
		tweenPosition.from = new Vector3(grLogo.transform.localPosition.x, grLogo.transform.localPosition.y+300, grLogo.transform.localPosition.z);
		tweenPosition.Reset();
		tweenPosition.Play(true);
		
		TweenScale tweenScale = grPicObject.GetComponent<TweenScale>();
		if(tweenScale == null)
			tweenScale = grPicObject.AddComponent<TweenScale>();
		tweenScale.method = UITweener.Method.EaseInOut;
		tweenScale.duration = 0.5f;
		tweenScale.from = new Vector3(0, 0, 0);
		tweenScale.to = new Vector3(1, 1, 1);
	}

	private void EnableScreenObjs(bool enable)
	{
		// Toggles the eight screen parts. content and continuSprite are left untouched.
		NGUITools.SetActive(titleObject, enable);
		NGUITools.SetActive(grLogo, enable);
		NGUITools.SetActive(grPicObject, enable);
		NGUITools.SetActive(grPicSprite, enable);
		NGUITools.SetActive(labelTitle, enable);
		NGUITools.SetActive(teachingScreen, enable);
		NGUITools.SetActive(loadingCat, enable);
		NGUITools.SetActive(loadingLabel, enable);
	}

	private void OnFinish()
	{
		if(OnScreenClickEvent != null)
		{
			OnScreenClickEvent();
		}
	}

	private void StopLoading()
	{
		// Stops every coroutine on this component, including a pending download and the dot loop,
		// removes the spinner if it is still up, then raises the event through OnFinish.
		this.StopAllCoroutines();
		if(_waitingPage != null)
		{
			_waitingPage.RemoveWaitingPage();
			_waitingPage = null;
		}

		OnFinish();
	}
}
