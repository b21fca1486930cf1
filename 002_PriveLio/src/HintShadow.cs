/*
 * Shows a hint preview made of two shadow lines and a half-transparent fixed dot under tfmParent.
 * Show creates these objects on first use, puts the dot on the destination dot and has PuzzleCtrl
 * fit each shadow line to a given line. Reset abandons them so the next Show builds fresh ones;
 * Hide only deactivates.
 */
using PriveLio.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class HintShadow : CachedMonoBehaviour
{
	private bool __isInitialized;

	public Transform tfmParent;

	private DotObject dotObject;

	private LineObject lineObject1;

	private LineObject lineObject2;

	public void Initialize()
	{
		Debugger.Assert(tfmParent != null);
		lineObject1 = LineObject.GetOrCreateItem(3, "hintShadow1", tfmParent);
		lineObject1.ShowShadowLine();
		lineObject2 = LineObject.GetOrCreateItem(3, "hintShadow2", tfmParent);
		lineObject2.ShowShadowLine();
		dotObject = DotObject.GetOrCreateItem("hintShadowDot", tfmParent);
		dotObject.ShowFixedDot();
		Image fixedDotImage = dotObject.objFixed.GetComponent<Image>();
		// The fixed dot is tinted white at 50% alpha. Moving it to last sibling draws it above
		// both shadow lines.
		fixedDotImage.color = new Color(1f, 1f, 1f, 0.5f);
		dotObject.TfmCached.SetAsLastSibling();
		__isInitialized = true;
	}

	public void Reset()
	{
		__isInitialized = false;
		if (dotObject != null)
		{
			dotObject.Abandon(true);
			dotObject = null;
		}
		if (lineObject1 != null)
		{
			lineObject1.Abandon(true);
			lineObject1 = null;
		}
		if (lineObject2 != null)
		{
			lineObject2.Abandon(true);
			lineObject2 = null;
		}
	}

	public void Show(Line line1, Line line2, Dot dotDst, PuzzleCtrl puzzleCtrl)
	{
		if (!base.ActiveObject)
		{
			base.ActiveObject = true;
		}
		if (!__isInitialized)
		{
			Initialize();
		}
		dotObject.TfmCached.position = dotDst.dotObject.TfmCached.position;
		puzzleCtrl.UpdateShadowLineObject(line1, lineObject1);
		lineObject1.ShowShadowLine();
		puzzleCtrl.UpdateShadowLineObject(line2, lineObject2);
		lineObject2.ShowShadowLine();
	}

	public void Hide()
	{
		ActiveObject = false;
	}
}
