/*
 * Shows an integer as a row of NGUI sprites, one per decimal digit, cloned from spriteTemplate and
 * named by the caller-supplied GetSpriteName. Setting Number starts a coroutine that lerps the
 * shown value from the previous number to the new one over animationTime, rebuilding the digits
 * each frame. Digits are kept lowest first, surplus sprites are destroyed, and positions are
 * recomputed from alignment. Instances come from CreateAnimationNumber, which creates the object
 * that digits attach to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationNumber : MonoBehaviour
{
    public UISprite spriteTemplate; 
    public delegate string SpriteNameFunction(int d);
    public SpriteNameFunction GetSpriteName;
    Transform parent;
    public TextAlignment alignment; 
    public int digitDistance;
    public float animationTime;

    int number;
    public int Number {
        get { return number; }
        set {
            // StartCoroutine runs the coroutine up to its first yield immediately, so it reads the
            // old number before the next line overwrites it.
            StartCoroutine(AnimateToNumber(value));
            number = value;
        }
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }

    void OnDisable()
    {
        // A coroutine stopped by deactivating the object never reaches its last line, so without
        // this the flag would stay set and every later animation would wait forever.
        isAnimating = false;
    }

    public void tweenNumber(float ftime)
    {

    }

    public void SetColorBack()
    {
        for (int i = 0; i < digits.Count; i++)
        {
            digits[i].color = new Color(1, 1, 1, 1);
            // Play(false) plays the tween in reverse.
            TweenColor     cl=  digits[i].gameObject.GetComponent<TweenColor>();
            cl.Play(false);
        }

    }

    bool isAnimating;

    List<UISprite> digits = new List<UISprite>();

    GameObject numberObject;

    public static AnimationNumber CreateAnimationNumber(Transform parent) {
        GameObject temp = new GameObject();
        temp.transform.parent = parent;
        temp.transform.localPosition = Vector3.zero;
        temp.transform.localEulerAngles = Vector3.zero;
        temp.transform.localScale = new Vector3(1, 1, 1);
        
        AnimationNumber number = temp.AddComponent<AnimationNumber>();
        number.numberObject = temp;
        GameUtility.SetLayerRecursively(number.numberObject , parent.gameObject.layer );
        return number;
    }

    public void Reset() {
        SetToNumber(0);
        number = 0;    
    }

    IEnumerator AnimateToNumber(int number){
        int originalNumber = this.number;
        // Calls made during an animation queue here, each starting from the value set by the
        // previous call: 0→10, then 20, animates 10→20 afterwards.
        while (isAnimating) {
            yield return null;
        }
        isAnimating = true;
        float timePassed = 0;
        while (timePassed < animationTime) {
            timePassed += Time.deltaTime;
            float t = timePassed / animationTime;
            // From 0 to 100 at t = 0.25 this shows 25; clamping t makes the final frame show the
            // exact target.
            SetToNumber((int)Mathf.Lerp(originalNumber, number, t > 1 ? 1 : t));
            yield return null;
        }
        isAnimating = false;
    }

    void SetToNumber(int number) {
        
        if (number == 0) {
            SetDigit(0, 0);
            Chomp(1);
        } else {
            int count = 0;
            // 305 gives SetDigit(5,0), (0,1), (3,2) and count 3.
            for (int i = number; i != 0; i /= 10)
            {
                SetDigit(i % 10, count);
                count++;
            }
            Chomp(count);
        }
        AlignNumber();
    }

    void Chomp(int digitPosition) {
        if (digitPosition < digits.Count) {
            for (int i = digitPosition; i < digits.Count; i++)
            {
                Destroy(digits[i].gameObject);
            }
            digits.RemoveRange(digitPosition, digits.Count - digitPosition);
        }
    }

    void SetDigit(int digit, int digitPosition) {
        // Digits are filled in order from position 0, so a position can only reuse a sprite or
        // append exactly one.
        if (digitPosition > digits.Count) {
            throw new System.ArgumentException("Digit position is greater than digit count.");
        }
        if (digitPosition == digits.Count) {
            digits.Add(CreateDigit(digit));
        } else {
            digits[digitPosition].spriteName = GetSpriteName(digit);
            digits[digitPosition].MakePixelPerfect();
        }
    }


    void AlignNumber() {
        int mid;
        if (alignment == TextAlignment.Left) {
            mid = digitDistance / 2;
        } else if (alignment == TextAlignment.Center) {
            // Three digits, distance 20: mid = -20, so x = 20, 0, -20 with the units digit
            // rightmost.
            mid = -(digits.Count - 1) * digitDistance / 2;
        } else {
            // Three digits, distance 20: mid = -50, so the units digit sits at -10 and the row
            // ends left of the origin.
            mid = -((digits.Count - 1) * digitDistance + digitDistance / 2);
        }
        for (int i = 0; i < digits.Count; i++) {
            Vector3 lp = digits[i].transform.localPosition;
            lp.x = mid + (digits.Count - i - 1) * digitDistance;
            digits[i].transform.localPosition = lp;
        }
    }

    UISprite CreateDigit(int digit){
        GameObject digitObj = NGUITools.AddChild(numberObject, spriteTemplate.gameObject);
        
        UISprite digitSprite = digitObj.GetComponent<UISprite>();
        digitSprite.spriteName = GetSpriteName(digit);
        digitSprite.MakePixelPerfect();
        digitSprite.depth = 3;
        return digitSprite;
    }
}
