/*
 * Keeps a second UILabel behind the main label as a drop shadow, copying its text and following
 * its position. At control start the shadow takes the label's depth while the label moves up by
 * one, the shadow turns black, and it is placed at the label's position plus DisplaceOffset.
 * Changes through text, LocalPosition and FontSize are copied to the shadow, and the Same* flags
 * decide whether scale, pivot and font are copied on each realignment.
 */
using UnityEngine;

public class NGUIShadowLabel : NGUIControlLabel {
	
	public UILabel ShadowLabel;
	
	/// <summary>
	/// Offset added to the main label's local position; the default puts the shadow one unit right
	/// and one unit down.
	/// </summary>
	public Vector2 DisplaceOffset = new Vector2(1.0f, -1.0f);
	
	public bool SameSize = true;
	
	public bool SamePivot = true;
	
	public bool SameFont = true;


	void Awake() {
		if (LabelReference == null) {
			LabelReference = GetComponent<UILabel>();
		}
	}

	void OnDestroy()
	{
		LabelReference = null;
		ShadowLabel = null;
		MRelease.ClearAllObjectPoint(this);
	}

	/// <summary>
	/// Raises the control start event.
	/// </summary>
	protected override void OnControlStart ()
	{
		base.OnControlStart ();

		if (LabelReference && ShadowLabel) {
			// Example: a label at depth 3 leaves the shadow at 3 and moves itself to 4, so the
			// label draws over its shadow.
			ShadowLabel.depth = LabelReference.depth;
			LabelReference.depth += 1;
			ShadowLabel.cachedTransform.localScale = LabelReference.cachedTransform.localScale;
			ShadowDisplace = DisplaceOffset;
			AdjustingShadow = true;
			ShadowLabel.color = Color.black;
		}
	}
	
	public override string text {
		get {
			return base.text;
		} set {
			base.text = value;
			
			if (ShadowLabel) {
				ShadowLabel.text = value;
			}
		}
	}
	
	public override Vector3 LocalPosition {
		get {
			return base.LocalPosition;
		} set {
			base.LocalPosition = value;
			AdjustingShadow = true;
		}
	}
	
	public override Vector2 FontSize {
		get {
			return base.FontSize;
		} set {
			base.FontSize = value;
			
			if (ShadowLabel) {
				ShadowLabel.cachedTransform.localScale = value;
			}
		}
	}
	
	public Vector2 ShadowDisplace {
		get {
			return DisplaceOffset;
		} set {
			DisplaceOffset = value;
		}
	}
	
	/// <summary>
	/// Write-only trigger: assigning true realigns the shadow, so a label at (10, 20, 0) with
	/// offset (1, -1) puts the shadow at (11, 19, 0); false does nothing.
	/// </summary>
	public bool AdjustingShadow {
		set {
			if (value && ShadowLabel && LabelReference) {
				Vector3 displace = DisplaceOffset;
				ShadowLabel.cachedTransform.localPosition = LabelReference.cachedTransform.localPosition + displace;
				if (SameSize) {
					ShadowLabel.cachedTransform.localScale = LabelReference.cachedTransform.localScale;
				}
				if (SamePivot) {
					ShadowLabel.pivot = LabelReference.pivot;
				}
				if (SameFont) {
					ShadowLabel.font = LabelReference.font;
				}
			}
		}
	}
}
