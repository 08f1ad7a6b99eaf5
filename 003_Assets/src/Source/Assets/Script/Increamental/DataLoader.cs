using UnityEngine;

/// <summary>
/// Progress-based asynchronous data loader
/// </summary>
public class DataLoader : MonoBehaviour 
{
	/// <summary>
	/// Progress bar as GameObject handling it
	/// </summary>
	public GameObject ProgressBarRef;

	UISlider _ProgressBar;
    UITweenPlayer _TweenPlayer;
	DataLoaderFile _Data;										// Reference to the data loader file handling actually...
	float fFinishTime;
	

    /// <summary>
    /// loader finish delegate
    /// </summary>
    public delegate void LoaderFinish();
    public LoaderFinish OnLoaderFinished;

    private bool bDisableUpdate = true;

    private float fPauseTime = 1.0f;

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
        // While enabled, the bar mirrors _Data.progress. Reaching exactly 1.0, or having no bar,
        // schedules the finish fPauseTime (1 second) later.
        if (bDisableUpdate == false)
        {
            if(_ProgressBar != null)
            {
                _ProgressBar.sliderValue = _Data.progress;
                if (_ProgressBar.sliderValue == 1.0f)
                {
                    bDisableUpdate = true;
                    fFinishTime = Time.time + fPauseTime;
                }
            }
            else
            {
                bDisableUpdate = true;
                fFinishTime = Time.time + fPauseTime;
            }
        }
        // A fFinishTime of 0 means nothing is scheduled. Once the time passes, the data component
        // is removed, and FinishLoader runs from the tween's finish or at once if there is no
        // tween.
        if (fFinishTime > 0.0f && fFinishTime < Time.time)
        {
            fFinishTime = 0.0f;
            Destroy(_Data);
            if (_TweenPlayer != null)
            {
                _TweenPlayer.eventReceiver = gameObject;
                _TweenPlayer.callWhenFinished = "FinishLoader";
                _TweenPlayer.PlayTween();
            }
            else
            {
                FinishLoader();
            }
        }

	}
	/// <summary>
	/// Embeds the progress bar.
	/// </summary>
	/// <param name='PBRef'>
	/// PB reference.
	/// </param>
	public void EmbedProgressBar(GameObject PBRef)
	{
		ProgressBarRef = PBRef;
        _ProgressBar = ProgressBarRef.GetComponent<UISlider>();
        _TweenPlayer = ProgressBarRef.GetComponent<UITweenPlayer>();
	}

	/// <summary>
	/// Loads the sample.
	/// </summary>
	public void LoadSample()
	{
		// Turns on polling in Update. EmbedProgressBar must come first for the bar and tween to be
		// used.
		_Data = gameObject.AddComponent<DataLoaderFileSample>();			
        bDisableUpdate = false;
        if (_TweenPlayer != null)
        {
            _TweenPlayer.PlayTween();
        }
	}

    private void FinishLoader()
    {
        if (OnLoaderFinished != null)
        {
            OnLoaderFinished();
        }

        // Removes only this component. The game object stays.
        Destroy(this);
    }
}
