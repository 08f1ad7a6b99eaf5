/*
 * Turns NGUI press, release and drag events on a card into three notifications: a click message, a
 * long-press message and the OnCardDrag delegate. A press starts a timer, and Update sends the
 * long-press message once the press has lasted longPressTime with no drag. On release, a click is
 * sent only if neither a long press nor a drag took place. A drag of more than 0.5 on either axis
 * marks the whole gesture as a drag and forwards the delta to OnCardDrag.
 */
using UnityEngine;

public class CardSelectMessage : MonoBehaviour
{
    public delegate void DragEvent(Vector2 delta);

    public DragEvent OnCardDrag;


    private bool m_PressState = false;
    private bool m_IsLongPress = false;
    private bool m_IsDrag = false;
    /// <summary>
    /// Time.time at which a held press turns into a long press; it is set on each press down.
    /// </summary>
    private float m_waitTime;

    // Public
    public float longPressTime = 1.0f;
    public GameObject clickTarget;
    public string clickFunctionName;
    public GameObject longPressTarget;
    public string longPresskFunctionName;

	// Private
	string itemName;
	bool m_EnableClick = true;
	bool m_EnablePress = true;
	
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_PressState && !m_IsDrag && Time.time > m_waitTime)
        {
            if (m_EnablePress)
            {
                SendOnLongPressMessage();
            }
            // The flag is set even when long-press messages are disabled, so holding past the
            // limit still blocks the click on release.
            m_IsLongPress = true;
            // Clearing the press state makes the long press fire only once per hold.
            m_PressState = false;
        }
    }

    void OnDestroy()
    {
        MRelease.ClearAllObjectPoint(this);
    }


    //當卡片被滑動時
    void OnDrag(Vector2 delta)
    {
        // Small jitter does not count; for example a delta of (0.3, -0.6) counts as a drag because
        // y is below -0.5, while (0.4, 0.4) is ignored.
        if (delta.x > 0.5 || delta.y > 0.5 || delta.x < -0.5 || delta.y < -0.5)
        {
            m_IsDrag = true;

            if (OnCardDrag != null)
            {
                OnCardDrag(delta);
            }
        }
    }

    //當按下時
    void OnPress(bool isPress)
    {
        if (isPress)
        {
            m_PressState = true;
            m_waitTime = Time.time + longPressTime;
        }
        else
        {
            // 如果此時放開為長按則不做Click事件
            if (m_IsLongPress)
            {
                // The long-press flag is consumed here, so the next normal release can click
                // again.
                m_IsLongPress = false;
            }
            else if (m_EnableClick && !m_IsDrag)
            {
                SendOnClickMessage();
            }
            m_PressState = false;
            // Both flags reset on every release so each gesture starts clean.
            m_IsDrag = false;
        }
    }

    //當按下又放開時
    void OnClick()
    {
    }

    //對外接口，註冊點擊訊息是否啟動
    public void EnableClickFunction( bool enable )
    {
        m_EnableClick = enable;
    }

    //對外接口，註冊長按訊息是否啟動
    public void EnablePressFunction( bool enable )
    {
        m_EnablePress = enable;
    }

    // 發送點擊時的訊息
    void SendOnClickMessage()
    {
        //如果沒有Target那就當做Click的是自己
        if (clickTarget == null)
        {
            // The fallback is stored in the field, so later clicks keep going to this object.
            clickTarget = this.gameObject;
        }
        clickTarget.SendMessage(clickFunctionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }

    //發送長按時的訊息
    void SendOnLongPressMessage()
    {
        //如果沒有Target那就當做Click的是自己
        if (longPressTarget == null)
        {
            longPressTarget = this.gameObject;
        }
        longPressTarget.SendMessage(longPresskFunctionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }


}
