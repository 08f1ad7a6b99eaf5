using UnityEngine;

//Data Loader
public class DataLoaderFile : MonoBehaviour
{
    protected float fProgress;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Loading finishes once progress reaches 1. The base UpdateProgress sets 1 at once, so a
        // plain loader completes on its first frame.
        if (this.fProgress < 1.0f)
            UpdateProgress();
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    protected virtual void UpdateProgress()
    {
        this.fProgress = 1.0f;
    }

    public float progress { get { return this.fProgress; } }
}

//Sample Data Loader
public class DataLoaderFileSample : DataLoaderFile
{
    float fMultiAdder = 0.001f;
    float fMultipier = 1.01f;

    // Use this for initialization
    void Start()
    {
    }

    protected override void UpdateProgress()
    {
        // Progress grows by an adder that itself grows 1% per frame: 0.001, then 0.00101, and so
        // on. This reaches 1 after about 241 frames and may overshoot it.
        this.fProgress += this.fMultiAdder;
        this.fMultiAdder *= this.fMultipier;
    }
}

//Data Loader Lite

public class DataLoaderLite : MonoBehaviour
{
    public delegate void PreloadFile(); //Fires Up When Initialize File Load Delegates
    public delegate void FileLoaded();  //Fires Up when Data Loader is completed

    public PreloadFile OnPreloadFile;
    public FileLoaded OnFileLoaded;

    public UIProgressBar _ProgressBar;  //The preview progress bar instance.

    private DataLoaderFile _Data;       //The file to load.
    private bool bDisableUpdate = true;

    // Use this for initialization
    void Start()
    {
        if (this._ProgressBar == null)
            this._ProgressBar = this.GetComponent<UIProgressBar>();
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    // Update is called once per frame
    void Update()
    {
        //Enable Updating of Progress Bar.
        if (!bDisableUpdate)
        {
            //If it's still in loading state, increment the progress bar.
            if (_Data.progress < 1.0f)
            {
                // The bar clamps the value to 0..1 itself.
                if (this._ProgressBar)
                    this._ProgressBar.progress = _Data.progress;
            }
            else
            {
                if (this._ProgressBar)
                    this._ProgressBar.progress = 1.0f;

                //Fire up the OnFileLoaded Delegate
                if (OnFileLoaded != null)
                {
                    // OnFileLoaded fires before this component destroys itself. Only this
                    // component is removed, not the added loader.
                    OnFileLoaded();
                }

                //Destroy this Instance.
                Destroy(this);
            }
        }
    }

    //Embed a UIProgress Bar into this system instead of linking the label reference
    //all the time.
    public void EmbedUIProgressBar(GameObject PBRef)
    {
        this._ProgressBar = PBRef.GetComponent<UIProgressBar>();
    }

    //Load a sample new file
    public void LoadSample()
    {
        if (OnPreloadFile != null)
        {
            OnPreloadFile();
        }

        // The sample loader is added to this same GameObject and advances its progress in its own
        // Update.
        this._Data = this.gameObject.AddComponent<DataLoaderFileSample>();
        // Update reads _Data, so updating must only be enabled after _Data has been assigned
        // above.
        this.bDisableUpdate = false;
    }

    public void LoadFile(DataLoaderFile Ref)
    {
        if (OnPreloadFile != null)
        {
            OnPreloadFile();
        }
    }
}
