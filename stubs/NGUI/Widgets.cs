// Stand-in for NGUI 2.x (outside library): the widgets, panels, root, atlas and font, only the members the game calls; widgets keep their values, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Transform cachedTransform { get { return transform; } }

	// The widget's size before its transform's scale (NGUI 2.x sizes widgets through localScale).
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// Nothing is drawn, so there is no pixel grid to fit; UITexture takes its texture's size.
	public virtual void MakePixelPerfect() { }

	// The widget's rectangle in its own space, placed by its pivot.
	internal void GetLocalRect(out Vector2 min, out Vector2 max)
	{
		Vector2 size = relativeSize;
		int p = (int)mPivot;
		float px = (p % 3) * 0.5f;
		float py = (p / 3) * 0.5f;
		min = new Vector2(-px * size.x, -(1f - py) * size.y);
		max = new Vector2((1f - px) * size.x, py * size.y);
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UIFont font { get { return mFont; } set { mFont = value; } }

	// Printed size in font heights: half a height for a narrow (ASCII) character, a whole one for others; one height a line.
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = NGUITools.StripSymbols(mText).Split('\n');
			float width = 0f;
			foreach (string line in lines)
			{
				float w = 0f;
				foreach (char c in line) w += c < 0x80 ? 0.5f : 1f;
				if (w > width) width = w;
			}
			return new Vector2(width, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	static readonly List<UITexture> s_Active = new List<UITexture>();

	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;
	[SerializeField] Material mMaterial;

	// The UITextures enabled now (the game's asset releaser looks for textures still shown).
	public static UITexture[] ActiveUITextures { get { return s_Active.ToArray(); } }

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Shader shader { get { return mShader; } set { mShader = value; } }
	public Material material { get { return mMaterial; } set { mMaterial = value; } }

	void OnEnable() { if (!s_Active.Contains(this)) s_Active.Add(this); }
	void OnDisable() { s_Active.Remove(this); }

	public override void MakePixelPerfect()
	{
		if (mTexture == null) return;
		Vector3 scale = cachedTransform.localScale;
		cachedTransform.localScale = new Vector3(mTexture.width, mTexture.height, scale.z);
	}
}

public class UIDrawCall
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 clipRange = Vector4.zero;
	public bool widgetsAreStatic = false;
	public bool disableUpdateDrawcall = false;
	public float alpha = 1f;

	public Transform cachedTransform { get { return transform; } }
}

// Fades every widget under it: a widget shows its own alpha times this one.
public class UIPanelAlpha : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	readonly Dictionary<UIWidget, float> mOwnAlpha = new Dictionary<UIWidget, float>();

	public float alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = Mathf.Clamp01(value);
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				float own;
				if (!mOwnAlpha.TryGetValue(w, out own)) mOwnAlpha[w] = own = w.alpha;
				w.alpha = own * mAlpha;
			}
		}
	}
}

// Scales the UI so that manualHeight units fill the screen's height (two world units).
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	void Awake() { Fit(); }
	void Update() { Fit(); }

	void Fit()
	{
		if (manualHeight <= 0) return;
		float s = 2f / manualHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public UIAtlas replacement;
}

public class UIFont : MonoBehaviour
{
	public Material material;
	public Font dynamicFont;
	public UIFont replacement;
}

public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix = "";
}

public class UICamera : MonoBehaviour
{
	public bool clipRaycasts = true;

	// No pointer hovers over anything in the stand-in.
	public static bool IsHighlighted(GameObject go) { return false; }
}
