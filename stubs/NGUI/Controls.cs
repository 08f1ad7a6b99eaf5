// Stand-in for NGUI 2.x (outside library): buttons, checkbox, input, slider, scroll bar and draggable panel, only the members the game calls. They answer NGUI's event messages (OnClick, OnPress, OnHover, OnDoubleClick, OnInput) sent to their objects; nothing is drawn.
using UnityEngine;

// On its trigger, sends functionName to target (or its own object), with the clicked object as the argument.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject to = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in to.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIImageButton : MonoBehaviour { }

// A click toggles it; a change of state is told to onStateChange (once it has started).
public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	[SerializeField] bool mChecked = true;
	public OnStateChange onStateChange;
	bool mStarted;

	// before it has started (an inactive box) the state is only set, as NGUI does
	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			if (mStarted && onStateChange != null) onStateChange(value);
		}
	}

	void Start() { mStarted = true; }

	void OnClick() { if (enabled) isChecked = !isChecked; }
}

// Keeps the typed text and shows it on its label (the label's first text is the prompt shown while the text is empty).
// Typing comes as NGUI's OnInput message: characters are added, "\b" erases one, "\n" or "\r" submits to onSubmit.
public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);

	public UILabel label;
	public OnSubmit onSubmit;

	[SerializeField] string mText = "";
	string mDefaultText = "";
	bool mInited;

	public string text
	{
		get
		{
			Init();
			return mText;
		}
		set
		{
			Init();
			mText = value ?? "";
			if (label != null) label.text = mText.Length > 0 ? mText : mDefaultText;
		}
	}

	void Init()
	{
		if (mInited) return;
		mInited = true;
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null) mDefaultText = label.text;
	}

	void OnInput(string input)
	{
		if (!enabled || input == null) return;
		string s = text;
		foreach (char c in input)
		{
			if (c == '\b') { if (s.Length > 0) s = s.Substring(0, s.Length - 1); }
			else if (c == '\n' || c == '\r')
			{
				text = s;
				if (onSubmit != null) onSubmit(mText);
			}
			else if (c >= ' ') s += c;
		}
		text = s;
	}
}

// The value fills the foreground: a filled sprite by its fillAmount, anything else by its width (fullSize.x times the value).
public class UISlider : MonoBehaviour
{
	public Transform foreground;
	public Vector2 fullSize = Vector2.zero;

	[SerializeField] float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			mValue = Mathf.Clamp01(value);
			Fill();
		}
	}

	void Awake()
	{
		if (foreground != null && fullSize == Vector2.zero) fullSize = foreground.localScale;
	}

	void Fill()
	{
		if (foreground == null) return;
		UIFilledSprite filled = foreground.GetComponent<UIFilledSprite>();
		if (filled != null)
		{
			filled.fillAmount = mValue;
			return;
		}
		if (fullSize == Vector2.zero) fullSize = foreground.localScale;
		Vector3 s = foreground.localScale;
		foreground.localScale = new Vector3(fullSize.x * mValue, fullSize.y, s.z);
	}
}

public class UIScrollBar : MonoBehaviour
{
	[SerializeField] float mScroll = 0f;

	public float scrollValue { get { return mScroll; } set { mScroll = Mathf.Clamp01(value); } }
}

// Nothing is dragged in the stand-in; the panel only knows whether it is held.
public class UIDraggablePanel : MonoBehaviour
{
	bool mPressed;

	public void Press(bool pressed) { mPressed = pressed; }
}

// Passes presses on its object to its draggable panel (the one above it when none is set).
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void Start()
	{
		if (draggablePanel == null) draggablePanel = GetComponentInParent<UIDraggablePanel>();
	}

	void OnPress(bool pressed)
	{
		if (enabled && draggablePanel != null) draggablePanel.Press(pressed);
	}
}
