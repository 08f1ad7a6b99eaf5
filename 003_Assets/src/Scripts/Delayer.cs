using UnityEngine;

public class Delayer : MonoBehaviour
{
    public delegate void DelayerFinishedCallback();

    public DelayerFinishedCallback OnDelayerFinished;

    bool bEnable;
    float fDelaySec;    //The invoke time in seconds
    float fStopSec; //Time stamp of the time stop

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //Check if the time is up! Fire it!!
        if (bEnable && fStopSec < Time.time)
        {
            //Turn off this Instance
            bEnable = false;

            //Release this instance.
            Destroy(this);
        }
    }

    /// <summary>
    /// The callback fires from OnDestroy, so destroying the Delayer or its GameObject early also
    /// fires it.
    /// </summary>
    void OnDestroy()
    {
        //Fire the delelgate.
        if (OnDelayerFinished != null)
            OnDelayerFinished();

        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Calls while already running are ignored.
    /// </summary>
    public void ExecuteDelay()
    {
        //Only can be executed once.
        if (!bEnable)
        {
            //Calculate the time to stop
            fStopSec = Time.time + fDelaySec;
            bEnable = true;
        }
    }

    /// <summary>
    /// Zero or negative delays become 1 second.
    /// </summary>
    public float DelaySeconds { get { return this.fDelaySec; } set { if (value <= 0) this.fDelaySec = 1.0f; else this.fDelaySec = value; } }
}
