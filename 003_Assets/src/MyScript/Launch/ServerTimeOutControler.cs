/*
 * Tracks outstanding server requests by string id and raises timeout callbacks for those not
 * answered in time. StartTimeOutControler marks an id as pending and starts a coroutine, and
 * EndTimeOutControler clears the mark. If the mark is still set after TimeOutSce seconds,
 * TimeOutFunction runs. If it is still set after a second wait of the same length,
 * ConnectionTimeOutFunction runs as well.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerTimeOutControler : MonoBehaviour {
    public delegate void OnTimeOut();
 
    //Variable------------------------------------------
    private float						m_TimeOutSce = 30;
    //--------------------------------------------------
    private int							coroutineIndex=0;
    /// <summary>
    /// Maps each id to true while its reply is pending and to false once ended; either public
    /// method creates it on first use.
    /// </summary>
    private Dictionary<string,bool>		serverMsgStateMap;

    public OnTimeOut					TimeOutFunction;
    public OnTimeOut					ConnectionTimeOutFunction;

    //-----------------------------------------Get&Set
    public float TimeOutSce {
        get { return m_TimeOutSce; }
        set { m_TimeOutSce = value; }
    }
    //-----------------------------------------Init
    void Start() {}
    void OnDestroy() {
        MRelease.ClearAllObjectPoint(this);
    }
    //-----------------------------------------
    public void StartTimeOutControler(string id) {
        if(serverMsgStateMap == null) {
            serverMsgStateMap = new Dictionary<string, bool>();
        }

        bool tmp;
        // Remove then Add just overwrites the flag. Starting an id that is already pending starts
        // a second coroutine alongside the first.
        if(serverMsgStateMap.TryGetValue(id,out tmp)) {
            serverMsgStateMap.Remove(id);
            serverMsgStateMap.Add(id, true);
        }
        else {
            serverMsgStateMap.Add(id, true);
        }
        StartCoroutine(StartTimeOutLoading(id, m_TimeOutSce));
    }

    public void EndTimeOutControler(string id) {

        if(serverMsgStateMap == null) {
            serverMsgStateMap = new Dictionary<string, bool>();
        }

        bool tmp;
        if(serverMsgStateMap.TryGetValue(id, out tmp)) {
            serverMsgStateMap.Remove(id);
            serverMsgStateMap.Add(id, false);
        }
        else {
            serverMsgStateMap.Add(id, false);
        }
    }

    private IEnumerator StartTimeOutLoading(string id, float waitSec) {
        yield return new WaitForSeconds(waitSec);
        bool tmp;
        // The flag is read only after the wait, so an EndTimeOutControler call at any point before
        // then suppresses both callbacks.
        if(serverMsgStateMap.TryGetValue(id, out tmp)&&tmp) {
            if(TimeOutFunction!=null)
                TimeOutFunction();

            yield return new WaitForSeconds(waitSec);
            if(serverMsgStateMap.TryGetValue(id, out tmp)&&tmp) {
                if(ConnectionTimeOutFunction!=null)
                    ConnectionTimeOutFunction();
            }
            // Stops every coroutine on this component, so timers for other pending ids are
            // cancelled too. Example: with the default 30 seconds, a stuck id fires its first
            // callback at 30 and its second at 60, and every other id's timer ends there.
            StopAllCoroutines();
        }
    }

    public void StopAll() {
        StopAllCoroutines();
    }
}
