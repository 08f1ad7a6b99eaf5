/*
 * Shows a damage number that pops each time its value changes. Initialize creates an
 * AnimationNumber under this transform and passes it the sprite template, the digit spacing, a
 * shortened animation time and a callback that builds sprite names from the element. Each change
 * of Damage rescales the board and moves it up by height, and iTween callbacks run the second half
 * of both animations. Initialize must run before Damage is read or set, because both go through
 * number.
 */
using UnityEngine;
using System.Collections;
using System;

public class DamageBoardH : MonoBehaviour {
    public UISprite spriteTemplate;
    /// <summary>
    /// Cast to int, this indexes the six-entry suffix array in GetColorName, so its value must stay
    /// within that range.
    /// </summary>
    public Element element;

    private float animationTime;
    private float animationTimeSub;
    public float scale;
    public float height;
    private int digitDistance;

    private AnimationNumber number; 
    private Vector3 FristPosition = new Vector3(0, 0, 0);
    private Vector3 originalPosition;

    /// <summary>
    /// The digits get 80% of the board's time, so 0.57 gives 0.456. The setter forwards that value
    /// only once number exists; until then Initialize copies the stored value instead.
    /// </summary>
    public float AnimationTime {
        get {
            return animationTime;
        }
        set {
            animationTime = value;
            animationTimeSub = (value * 8 / 10);
            if (number != null) {
                number.animationTime = animationTimeSub;
            }
        }
    }

    public int DigitDistance {
        get {
            return digitDistance;
        }
        set {
            digitDistance = value;
            if (number != null) {
                number.digitDistance = digitDistance;
            }
        }
    }

    /// <summary>
    /// Setting the current value does nothing. Any new value restarts both the scale and the move
    /// animation, each split into two halves of AnimationTime.
    /// </summary>
    public int Damage {
        get {
            return number.Number;
        }
        set {
            if (number.Number != value) {
                number.Number = value;
                StartScaleAnimation();
                StartMoveAnimation();
            }
        }
    }

    // Use this for initialization
    void Start() {

    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }
    /// <summary>
    /// 伤害显示物体初始化
    /// </summary>
    public void Initialize() {
        number = AnimationNumber.CreateAnimationNumber(transform);
        number.spriteTemplate = spriteTemplate;
        number.GetSpriteName = GetColorName;
        number.alignment = TextAlignment.Center;
        number.animationTime = animationTimeSub;
        number.digitDistance = digitDistance;
    }
    /// <summary>
    /// 重置AnimationNumber组件上方伤害物体的位置
    /// </summary>
    public void Reset() {
        // Local position returns to the parent's origin before the digits are reset.
        transform.localPosition = new Vector3();
        number.Reset();
    }

    void StartScaleAnimation() {
        transform.localScale = new Vector3(scale, scale, scale);

        // First half of the pop lasts half of AnimationTime, so 0.285 s for 0.57. When it
        // finishes, iTween calls EndScaleAnimation by name.
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", new Vector3(scale, scale, scale),
            "time", animationTime / 2,
            "easeType", iTween.EaseType.linear,
            "onComplete", "EndScaleAnimation"));
    }

    /// <summary>
    /// 方法ScaleTo的回调函数
    /// </summary>
    void EndScaleAnimation() {
        // Second half shrinks the board to 0.8 of unit size over the remaining half of the time.
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", new Vector3(0.8f, 0.8f, 0.8f),
            "time", animationTime / 2,
            "easeType", iTween.EaseType.linear));
    }

    /// <summary>
    /// 伤害物体的移动
    /// </summary>
    void StartMoveAnimation() {
         // A zero FristPosition means no start point has been taken yet. The first move records
         // the current world position, and later moves return there even if an earlier bounce was
         // still running. A board sitting exactly at the world origin is captured again on every
         // call.
         if (FristPosition  == new Vector3(0, 0, 0))
         {
             FristPosition = this.transform.position;
             originalPosition = this.transform.position;
         }
         else
         {
             originalPosition = FristPosition;
         }

        iTween.MoveBy(gameObject, iTween.Hash(
            "y", height,
            "time", animationTime / 2,
            "easeType", iTween.EaseType.linear,
            "onComplete", "EndMoveAnimation"));
    }
    void EndMoveAnimation() {
        // MoveTo works in world space here, matching the world position stored in
        // originalPosition.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", originalPosition,
            "time", animationTime / 2,
            "easeType", iTween.EaseType.linear));
    }

    void EndChange() {
        if (Damage < 20000)
            Damage += 1340;
    }
    /// <summary>
    /// 改变伤害物体的颜色
    /// </summary>
    string GetColorName(int number) {
        string[] colors = {"", "_yellow", "_blue", "_red", "_green", "_purple"};

        // For example, number 7 with element value 3 gives "damageboard_7_red".
        string name = "damageboard_" + number + colors[(int)element];

        return name;
    }

    public IEnumerator TestSingle(TestSystem.Result r) {
        // Any exception thrown while setting up is stored in r instead of propagating, and the
        // coroutine ends without waiting a frame.
        try {
            r.testEntity = this;
            AnimationTime = 0.57f;
            DigitDistance = 30;
            Damage = 10000;            
            r.result = TestSystem.ResultType.Ok;
        } catch (System.Exception e) {
            r.result = TestSystem.ResultType.Error;
            r.e = e;
        }
        yield break;
    }
}
