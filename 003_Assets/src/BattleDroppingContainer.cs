/*
 * Drives a dropped item's animation cycle of drop, wait and open on a referenced GameObject's
 * legacy Animation component. Caller-supplied callbacks fire when a phase starts, after a timed
 * delay, and when its animation stops. A Parameter object carries the target object, clip names
 * and callbacks; the container keeps its own copy, and a private state decides which public Play
 * call may run. Drop and open each play a clip, schedule a delayed callback with Invoke, and start
 * a coroutine that fires a finish callback once nothing plays; wait only plays a clip.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Any animation clip named field are optional. (They could all be null in data field.)
/// onDropXXXXX method are optional. When class be terminated, Empty() is called automatically.
/// Here we store Unity animations for actions to play them on demand.
/// </summary>
public class CBattleDroppingContainer : MonoBehaviour
{
    /// <summary>
    /// Settings bundle for one container; callers fill it and hand it to the parameter setter,
    /// which copies it field by field.
    /// </summary>
    public class Parameter
    {
        public GameObject ReferenceGO = null;
        /// <summary>
        /// Slot 0 holds the drop clip, 1 the wait clip and 2 the open clip, as the three properties
        /// below map them; a null or empty name makes that phase play no clip while its callbacks
        /// still fire.
        /// </summary>
        public string[] clipNames = new string[3];
        // Event handlers//
        public AnimationStartEvent onDropStart = null;
        public AnimationStartEvent onOpenStart = null;
        public AnimationInvokeEvent onDropInvoke = null;
        public AnimationInvokeEvent onOpenInvoke = null;
        public AnimationFinishEvent onDropFinish = null;
        public AnimationFinishEvent onOpenFinish = null;
        // Time of invoke//
        public float invokeDropTime = 0f;
        public float invokeOpenTime = 0f;
        public string dropClipName
        {
            set { clipNames[0] = value; }
            get { return clipNames[0]; }
        }
        public string waitClipName
        {
            set { clipNames[1] = value; }
            get { return clipNames[1]; }
        }
        public string openClipName
        {
            set { clipNames[2] = value; }
            get { return clipNames[2]; }
        }
        public void Empty()
        {
            ReferenceGO = null;
            dropClipName = null;
            waitClipName = null;
            openClipName = null;
            onDropStart = null;
            onOpenStart = null;
            onDropInvoke = null;
            onOpenInvoke = null;
            onDropFinish = null;
            onOpenFinish = null;
            invokeDropTime = 0f;
            invokeOpenTime = 0f;
        }
        /// <summary>
        /// Copies names into this instance's own clipNames array instead of adopting the source's
        /// array, so later edits to the source's names do not reach the container; delegates and
        /// ReferenceGO are shared references. A null argument resets everything through Empty.
        /// </summary>
        public void ReplaceBy(Parameter parameter)
        {
            if (parameter == null)
            {
                this.Empty();
                return;
            }
            this.ReferenceGO = parameter.ReferenceGO;
            this.dropClipName = parameter.dropClipName;
            this.waitClipName = parameter.waitClipName;
            this.openClipName = parameter.openClipName;
            this.onDropStart = parameter.onDropStart;
            this.onDropFinish = parameter.onDropFinish;
            this.onDropInvoke = parameter.onDropInvoke;
            this.onOpenInvoke = parameter.onOpenInvoke;
            this.onOpenStart = parameter.onOpenStart;
            this.onOpenFinish = parameter.onOpenFinish;
            this.invokeDropTime = parameter.invokeDropTime;
            this.invokeOpenTime = parameter.invokeOpenTime;
        }
        public delegate void AnimationStartEvent(CBattleDroppingContainer Sender);
        public delegate void AnimationInvokeEvent(CBattleDroppingContainer Sender);
        public delegate void AnimationFinishEvent(CBattleDroppingContainer Sender);
    }
    private Parameter data = new Parameter();
    /// <summary>
    /// Records the last phase started; undefined until the first drop, and Stop never resets it.
    /// </summary>
    private enum ContainerState : int
    {
        undefined = -1,
        OnDrop = 0,
        OnWait = 1,
        OnOpen = 2
    };
    private ContainerState currentState = ContainerState.undefined;
    void Awake()
    {

    }
    void OnDestroy()
    {
        data.Empty();
        data = null;
        MRelease.ClearAllObjectPoint(this);
    }

    /// <summary>
    /// Halts every clip on the target without changing currentState or cancelling pending Invoke
    /// calls, so a running finish coroutine sees nothing playing and fires its callback on the next
    /// frame.
    /// </summary>
    void _Stop()
    {
        if (data.ReferenceGO == null || data.ReferenceGO.animation == null)
            return;
        data.ReferenceGO.animation.Stop();
    }
    void _PlayDrop()
    {
        if (data.ReferenceGO == null)
            return;
        // State is set before the start callback runs, so a callback that calls PlayDrop again is
        // rejected, while PlayWait or PlayOpen are accepted.
        currentState = ContainerState.OnDrop;
        if (data.onDropStart != null)
            data.onDropStart(this);
        // Invoke looks the method up by name, so renaming _InvokeDuringDrop silently stops the
        // invoke callback.
        if (data.invokeDropTime > 000000000f)
            Invoke("_InvokeDuringDrop", data.invokeDropTime);
        if (string.IsNullOrEmpty(data.dropClipName) == false &&
            data.ReferenceGO.animation != null)
        {
            data.ReferenceGO.animation.enabled = true;
            data.ReferenceGO.animation.Play(data.dropClipName);
        }
        // Starts even with no clip or no Animation; then nothing is playing and the finish
        // callback fires before StartCoroutine returns.
        StartCoroutine(_OnAnimationPlaying(
            data.ReferenceGO.animation,
            data.onDropFinish
        ));
    }
    void _PlayWait()
    {
        if (data.ReferenceGO == null)
            return;
        // Wait has no callbacks or coroutine; it only swaps the playing clip.
        currentState = ContainerState.OnWait;
        if (string.IsNullOrEmpty(data.waitClipName) == false &&
            data.ReferenceGO.animation != null)
        {
            data.ReferenceGO.animation.enabled = true;
            data.ReferenceGO.animation.Play(data.waitClipName);
        }
    }
    void _PlayOpen()
    {
        if (data.ReferenceGO == null)
            return;
        currentState = ContainerState.OnOpen;
        if (data.onOpenStart != null)
            data.onOpenStart(this);
        if (data.invokeOpenTime > 000000000f)
            Invoke("_InvokeDuringOpen", data.invokeOpenTime);
        if (string.IsNullOrEmpty(data.openClipName) == false &&
            data.ReferenceGO.animation != null)
        {
            data.ReferenceGO.animation.enabled = true;
            data.ReferenceGO.animation.Play(data.openClipName);
        }
        StartCoroutine(_OnAnimationPlaying(
            data.ReferenceGO.animation,
            data.onOpenFinish
        ));
    }
    void _InvokeDuringDrop()
    {
        if (data.onDropInvoke != null)
            data.onDropInvoke(this);
    }
    void _InvokeDuringOpen()
    {
        if (data.onOpenInvoke != null)
            data.onOpenInvoke(this);
    }
    /// <summary>
    /// Polls once per frame, and isPlaying covers every clip on the component, so a clip started by
    /// a later phase keeps an earlier phase's coroutine waiting and its finish callback fires only
    /// after that later clip ends.
    /// </summary>
    IEnumerator _OnAnimationPlaying(
        Animation _animation,
        Parameter.AnimationFinishEvent _finishEvent
        )
    {
        if (_animation != null)
        {
            while (_animation.isPlaying)
            {
                yield return null; // Until animation is finish
            }
        }
        if (_finishEvent != null)
            _finishEvent(this);
    }

    // Properties & Methods Interface.
    public Parameter parameter
    {
        // Setting copies values into the existing instance; getting returns that live instance, so
        // edits made through it act on the container directly.
        set { data.ReplaceBy(value); }
        get { return this.data; }
    }

    public void Stop()
    {
        this._Stop();
    }
    /// <summary>
    /// Drop is accepted only from the initial state or from waiting; from drop or open it is
    /// ignored.
    /// </summary>
    public void PlayDrop()
    {
        if (currentState == ContainerState.undefined ||
            currentState == ContainerState.OnWait)
            this._PlayDrop();
    }
    /// <summary>
    /// Wait and open start from any other state but not from themselves, so repeated calls do not
    /// restart the clip.
    /// </summary>
    public void PlayWait()
    {
        if (currentState != ContainerState.OnWait)
            this._PlayWait();
    }
    public void PlayOpen()
    {
        if (currentState != ContainerState.OnOpen)
            this._PlayOpen();
    }



} // End of Class
