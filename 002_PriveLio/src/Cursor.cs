/*
 * Draws the drag feedback for moving one board line onto a dot. Two line renderers run from the
 * dragged line's end dots to the pointer. When there is a candidate target, shadow renderers and a
 * faded dot preview the line's ends meeting there, and X marks appear for the end indices the
 * board's virtual step returns. Initialize must run first, because ClearCursor and the drawing
 * methods use the stored camera and PuzzleCtrl, and drawing expects dragStartedLine to be set. On
 * release, ShowTweeningCursor starts a HOTween sequence that swings a spring point around the
 * line's midpoint and redraws a three-point curve on every update; that sequence's completion
 * calls ClearCursor.
 */
using System.Collections.Generic;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class Cursor : CachedMonoBehaviour
{
	private PuzzleCtrl __puzzleCtrl;

	private Camera __playSceneCamera;

	[System.NonSerialized]
	public int colorIndex;

	private DotObject __cursorDot;

	private DotObject __cursorShadowDot;

	public RectTransform rtfmCursorDotParent;

	public Line dragStartedLine;

	public Dot focusedDot;

	public GameObject objXMark1;

	public Transform tfmXMark1;

	public GameObject objXMark2;

	public Transform tfmXMark2;

	public Transform tfmEffectParent;

	private Transform __objEffect1;

	private Transform __objEffect2;

	private bool __triggeredShowingXMark;

	[System.NonSerialized]
	public bool isPausedTutorial;

	public GameObject objCurrentParent;

	public LineRenderer currentLineRenderer1;

	public LineRenderer currentLineRenderer2;

	public GameObject objShadowParent;

	public LineRenderer shadowLineRenderer1;

	public LineRenderer shadowLineRenderer2;

	public GameObject objTweenParent;

	public TangleTangle tweeningLineDrawer;

	public RectTransform rtfmSpringDestination;

	/// <summary>
	/// Filled on the first read of WorldPosZ from the tweening drawer's world z; later moves of
	/// that drawer are not picked up.
	/// </summary>
	private float? __worldPosZ;

	/// <summary>
	/// Holds the sequences started by ShowTweeningCursor; ClearCursor dequeues and completes each
	/// one.
	/// </summary>
	public Queue<Sequence> seqQueue = new Queue<Sequence>();

	/// <summary>
	/// Guards SetScreenScaleElement so widths are measured and applied at most once per instance.
	/// </summary>
	private bool __setScale;

	public Vector2 textureScale = new Vector3(6f, 1f);

	/// <summary>
	/// Created on first access and started hidden with the empty dot look, so callers such as
	/// ClearCursor can use it without a separate setup call.
	/// </summary>
	public DotObject cursorDot
	{
		get
		{
			if (__cursorDot == null)
			{
				SetCursorDot();
			}
			return __cursorDot;
		}
	}

	public DotObject cursorShadowDot
	{
		get
		{
			if (__cursorShadowDot == null)
			{
				SetCursorShadowDot();
			}
			return __cursorShadowDot;
		}
	}

	/// <summary>
	/// Drag pointer effects are created under tfmEffectParent on first access, so the StopEffect
	/// call inside ClearCursor creates them even if BeginEffect never ran.
	/// </summary>
	public Transform ObjEffect1
	{
		get
		{
			if (__objEffect1 == null)
			{
				__objEffect1 = SingletonMonoBehaviour<UGUIResourceLinker>.Instance.CreateDragPointer(tfmEffectParent).transform;
			}
			return __objEffect1;
		}
	}

	public Transform ObjEffect2
	{
		get
		{
			if (__objEffect2 == null)
			{
				__objEffect2 = SingletonMonoBehaviour<UGUIResourceLinker>.Instance.CreateDragPointer(tfmEffectParent).transform;
			}
			return __objEffect2;
		}
	}

	public float WorldPosZ
	{
		get
		{
			if (__worldPosZ.HasValue)
			{
				return __worldPosZ.Value;
			}
			__worldPosZ = tweeningLineDrawer.TfmCached.position.z;
			return __worldPosZ.Value;
		}
	}

	public void Initialize(Camera cam, Canvas canvas, PuzzleCtrl puzzleCtrl)
	{
		__playSceneCamera = cam;
		__puzzleCtrl = puzzleCtrl;
		ClearCursor();
	}

	private void SetCursorDot()
	{
		if (__cursorDot == null)
		{
			__cursorDot = DotObject.GetOrCreateItem("cursorDot", rtfmCursorDotParent);
			__cursorDot.ActiveObject = false;
			__cursorDot.ShowEmptyDot();
		}
	}

	private void SetCursorShadowDot()
	{
		__cursorShadowDot = DotObject.GetOrCreateItem("cursorShadowDot", rtfmCursorDotParent);
		__cursorShadowDot.ActiveObject = false;
		__cursorShadowDot.ShowEmptyDot();
		// Only the alpha changes, to 0.3; the colour channels keep whatever the empty dot image
		// already had.
		Image emptyDotImage = __cursorShadowDot.objDotEmpty.GetComponent<Image>();
		Color color = emptyDotImage.color;
		color.a = 0.3f;
		emptyDotImage.color = color;
	}

	public void SetScreenScaleElement()
	{
		if (!__setScale)
		{
			__setScale = true;
			PlaySceneHandler playSceneHandler = GetComponentInParent<PlaySceneHandler>();
			// Copies the scale of the first centre element so the cursor dots match the scaled
			// board.
			rtfmCursorDotParent.localScale = playSceneHandler.centerScalerArray[0].rtfmCenterArray[0].localScale;
			LineObject lineObject = null;
			// Width comes from the first line on the board, or from the first loaded LineObject
			// prefab when the board has none; if that yields null, the earlier
			// LINE_LOSSY_SCALE_WIDTH value is applied unchanged.
			if (__puzzleCtrl.board.allLineList.Count > 0)
			{
				lineObject = __puzzleCtrl.board.allLineList[0].lineObject;
			}
			else
			{
				lineObject = SingletonMonoBehaviour<PrefabRoot>.Instance.loadedPrefabMap["LineObject"][0] as LineObject;
			}
			if (lineObject != null)
			{
				// World width is the rect height times the lossy y scale, e.g. a height of 20 at
				// lossy scale 0.01 gives 0.2, and it is stored in a shared constant.
				float lineWidth = lineObject.RtfmItemArray[0].sizeDelta.y;
				lineWidth *= lineObject.RtfmItemArray[0].lossyScale.y;
				Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH = lineWidth;
			}
			currentLineRenderer1.startWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
			currentLineRenderer1.endWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
			currentLineRenderer2.startWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
			currentLineRenderer2.endWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
			shadowLineRenderer1.startWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
			shadowLineRenderer1.endWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
			shadowLineRenderer2.startWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
			shadowLineRenderer2.endWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
			tweeningLineDrawer.lineWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
			tweeningLineDrawer.lineRenderer.startWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
			tweeningLineDrawer.lineRenderer.endWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
		}
	}

	/// <summary>
	/// Reapplies textureScale to _MainTex on every renderer's material; it can also be run from the
	/// inspector context menu.
	/// </summary>
	[ContextMenu("SetTextureScale")]
	private void SetTextureScale()
	{
		currentLineRenderer1.material.SetTextureScale("_MainTex", textureScale);
		currentLineRenderer2.material.SetTextureScale("_MainTex", textureScale);
		shadowLineRenderer1.material.SetTextureScale("_MainTex", textureScale);
		shadowLineRenderer2.material.SetTextureScale("_MainTex", textureScale);
		tweeningLineDrawer.lineRenderer.material.SetTextureScale("_MainTex", textureScale);
	}

	public Dot FindNearestDot(Vector3 mousePos, float limitDist)
	{
		return PuzzleCtrl.FindNearestDot(__puzzleCtrl.board, mousePos, limitDist);
	}

	/// <summary>
	/// Both dots receive the same colour value, and each is created on demand if missing.
	/// </summary>
	public void UpdateDotCursor(int color)
	{
		if (__cursorDot == null)
		{
			SetCursorDot();
		}
		__cursorDot.SetItemInfo(color);
		if (__cursorShadowDot == null)
		{
			SetCursorShadowDot();
		}
		__cursorShadowDot.SetItemInfo(color);
	}

	/// <summary>
	/// Only the current lines and the tweening curve take the material at colorIndex; the shadow
	/// renderers keep theirs. The texture scale is reapplied because the material was replaced.
	/// </summary>
	public void UpdateLineColor()
	{
		Material mat = SingletonMonoBehaviour<UGUIResourceLinker>.Instance.matLineResourceList[colorIndex];
		currentLineRenderer1.material = mat;
		currentLineRenderer2.material = mat;
		tweeningLineDrawer.lineRenderer.material = mat;
		SetTextureScale();
	}

	[Mark(Mark.MarkType.CURSOR_STEP_0)]
	public void ClearCursor()
	{
		// Turns the dragged line's own object back on before dropping the reference.
		if (dragStartedLine != null)
		{
			if (dragStartedLine.lineObject != null)
			{
				CBUtility.SetActiveOptimizely(dragStartedLine.lineObject.ObjCached, true);
			}
			dragStartedLine = null;
		}
		CBUtility.SetActiveOptimizely(objXMark1, false);
		CBUtility.SetActiveOptimizely(objXMark2, false);
		CBUtility.SetActiveOptimizely(objCurrentParent, false);
		CBUtility.SetActiveOptimizely(objShadowParent, false);
		CBUtility.SetActiveOptimizely(objTweenParent, false);
		if (cursorDot != null)
		{
			cursorDot.ActiveObject = false;
		}
		if (cursorShadowDot != null)
		{
			cursorShadowDot.ActiveObject = false;
		}
		StopEffect();
		// Clearing this lets the first-X-mark event fire again in the next drag.
		__triggeredShowingXMark = false;
		isPausedTutorial = false;
		currentLineRenderer1.positionCount = 0;
		currentLineRenderer2.positionCount = 0;
		shadowLineRenderer1.positionCount = 0;
		shadowLineRenderer2.positionCount = 0;
		// Each queued sequence was built with ClearCursor as its completion callback; dequeuing
		// before Complete takes it off the queue before that callback runs.
		while (seqQueue.Count > 0)
		{
			Sequence sequence = seqQueue.Dequeue();
			sequence.Complete();
		}
	}

	[Mark(Mark.MarkType.CURSOR_STEP_1)]
	public void ShowCurrentCursorWithShadow(Vector3 current, Dot target)
	{
		CBUtility.SetActiveOptimizely(objCurrentParent, true);
		CBUtility.SetActiveOptimizely(objTweenParent, false);
		CBUtility.SetActiveOptimizely(objXMark1, false);
		CBUtility.SetActiveOptimizely(objXMark2, false);
		cursorDot.ActiveObject = true;
		cursorShadowDot.ActiveObject = true;
		// The screen position is converted through the play-scene camera and flattened to z 0, the
		// plane these renderers are given.
		Vector3 cursorPos = CBUtility.SetZ(__playSceneCamera.ScreenToWorldPoint(current), 0f);
		DrawCursorDot(cursorPos);
		// Position 0 is always the higher point and position 1 the lower. When heights match
		// within EPSILON, the one with the larger x comes first. This holds whichever of dot and
		// pointer that is.
		CalcBottomAndTop(dragStartedLine.dot1.dotObject.TfmCached.position, cursorPos, out var bottom, out var top);
		currentLineRenderer1.positionCount = 2;
		currentLineRenderer1.SetPosition(0, CBUtility.SetZ(top, 0f));
		currentLineRenderer1.SetPosition(1, CBUtility.SetZ(bottom, 0f));
		CalcBottomAndTop(dragStartedLine.dot2.dotObject.TfmCached.position, cursorPos, out bottom, out top);
		currentLineRenderer2.positionCount = 2;
		currentLineRenderer2.SetPosition(0, CBUtility.SetZ(top, 0f));
		currentLineRenderer2.SetPosition(1, CBUtility.SetZ(bottom, 0f));
		// With no target, the shadow lines and shadow dot are hidden; the X marks were already
		// switched off above.
		if (target == null)
		{
			CBUtility.SetActiveOptimizely(objShadowParent, false);
			cursorShadowDot.ActiveObject = false;
		}
		else
		{
			CBUtility.SetActiveOptimizely(objShadowParent, true);
			shadowLineRenderer1.positionCount = 2;
			shadowLineRenderer1.SetPosition(0, CBUtility.SetZ(dragStartedLine.dot1.dotObject.TfmCached.position, 0f));
			shadowLineRenderer1.SetPosition(1, CBUtility.SetZ(target.dotObject.TfmCached.position, 0f));
			shadowLineRenderer2.positionCount = 2;
			shadowLineRenderer2.SetPosition(0, CBUtility.SetZ(dragStartedLine.dot2.dotObject.TfmCached.position, 0f));
			shadowLineRenderer2.SetPosition(1, CBUtility.SetZ(target.dotObject.TfmCached.position, 0f));
			DrawCursorShadowDot(CBUtility.SetZ(target.dotObject.TfmCached.position, 0f));
			// X marks are only evaluated while a target dot exists.
			SetXMarkByVirtualCalculation(target, cursorPos);
		}
	}

	[Mark(Mark.MarkType.CURSOR_STEP_2)]
	public void ShowTweeningCursor(Vector3 current)
	{
		// Uses the same flattening as the drag view; this point becomes the spring's starting
		// position.
		Vector3 target = CBUtility.SetZ(__playSceneCamera.ScreenToWorldPoint(current), 0f);
		cursorDot.ActiveObject = true;
		cursorShadowDot.ActiveObject = true;
		DrawCursorDot(target);
		CBUtility.SetActiveOptimizely(objXMark1, false);
		CBUtility.SetActiveOptimizely(objXMark2, false);
		CBUtility.SetActiveOptimizely(objCurrentParent, false);
		CBUtility.SetActiveOptimizely(objShadowParent, false);
		CBUtility.SetActiveOptimizely(objTweenParent, true);
		cursorDot.ActiveObject = false;
		cursorShadowDot.ActiveObject = false;
		// The spring point takes the release x and y but z from WorldPosZ, the same z every spring
		// tween targets.
		rtfmSpringDestination.position = new Vector3(target.x, target.y, WorldPosZ);
		Sequence sequence = SetupTweeningCursor(target);
		seqQueue.Enqueue(sequence);
		BMSoundHelper.Play("5_line_bouncing");
	}

	/// <summary>
	/// Returns true when pos1 is the bottom: the lower y wins, and when the y values differ by less
	/// than EPSILON the smaller x counts as bottom. E.g. pos1 (0,1) and pos2 (2,1) give bottom pos1
	/// and true; pos1 (3,5) and pos2 (0,2) give bottom pos2 and false.
	/// </summary>
	private bool CalcBottomAndTop(Vector3 pos1, Vector3 pos2, out Vector3 bottom, out Vector3 top)
	{
		if (Mathf.Abs(pos1.y - pos2.y) < Constants.Math.EPSILON)
		{
			if (pos1.x < pos2.x)
			{
				bottom = pos1;
				top = pos2;
				return true;
			}
			bottom = pos2;
			top = pos1;
			return false;
		}
		if (pos1.y < pos2.y)
		{
			bottom = pos1;
			top = pos2;
			return true;
		}
		bottom = pos2;
		top = pos1;
		return false;
	}

	/// <summary>
	/// Builds the curve from three points: top dot, spring point, bottom dot. Its sequence opens
	/// with a tween that pulls the spring from the release point to the line's midpoint over
	/// START_DURATION, and BuildSequence appends the swings. The sequence plays at once and calls
	/// ClearCursor when done.
	/// </summary>
	private Sequence SetupTweeningCursor(Vector2 cursorPos)
	{
		tweeningLineDrawer.tfmCurvedLineList.Clear();
		DotObject dotObject = dragStartedLine.dot1.dotObject;
		DotObject dotObject2 = dragStartedLine.dot2.dotObject;
		// Only the returned flag is used; it picks which dot goes first in the curve list.
		bool dot1IsBottom = CalcBottomAndTop(dotObject.TfmCached.position, dotObject2.TfmCached.position, out var _, out var _);
		tweeningLineDrawer.tfmCurvedLineList.Add(dot1IsBottom ? dotObject2.TfmCached : dotObject.TfmCached);
		tweeningLineDrawer.tfmCurvedLineList.Add(rtfmSpringDestination);
		tweeningLineDrawer.tfmCurvedLineList.Add(dot1IsBottom ? dotObject.TfmCached : dotObject2.TfmCached);
		tweeningLineDrawer.PrepareCurveLineRenderer();
		tweeningLineDrawer.UpdateCurvedLineRenderer();
		Vector3 endValue = dragStartedLine.dot1.dotObject.TfmCached.position + dragStartedLine.dot2.dotObject.TfmCached.position;
		endValue = CBUtility.SetZ(endValue * 0.5f, WorldPosZ);
		TweenParms parms = new TweenParms().Prop("position", endValue).Ease(EaseType.Linear).OnUpdate(UpdateCurvedLine);
		Sequence sequence = new Sequence(new SequenceParms().OnComplete(ClearCursor));
		sequence.Insert(0f, HOTween.To(rtfmSpringDestination, Constants.PlayScene.CursorTangleTangle.START_DURATION, parms));
		BuildSequence(sequence, dragStartedLine.dot1, dragStartedLine.dot2, cursorPos);
		sequence.Play();
		return sequence;
	}

	/// <summary>
	/// Perpendicular distance from target to the infinite line through both dots, using the form A
	/// x + B y + C = 0. E.g. dots (0,0) and (2,0) give A=0, B=2, C=0, so target (1,3) lies |6|/2 =
	/// 3 away. Coincident dots would zero both A and B, so A is raised by 0.1 to keep the divisor
	/// non-zero.
	/// </summary>
	private float CalculateCrossLength(Dot dot1, Dot dot2, Vector2 target)
	{
		float x1 = dot1.dotObject.TfmCached.position.x;
		float x2 = dot2.dotObject.TfmCached.position.x;
		float y1 = dot1.dotObject.TfmCached.position.y;
		float y2 = dot2.dotObject.TfmCached.position.y;
		float coefA = y1 - y2;
		float coefB = x2 - x1;
		float coefC = x1 * y2 - x2 * y1;
		if (Mathf.Abs(coefA) < Constants.Math.EPSILON && Mathf.Abs(coefB) < Constants.Math.EPSILON)
		{
			coefA += 0.1f;
		}
		return Mathf.Abs(coefA * target.x + coefB * target.y + coefC) / Mathf.Sqrt(coefA * coefA + coefB * coefB);
	}

	/// <summary>
	/// The first amplitude is that distance times MULTIPLIER_LENGTH, held between 0.1 and
	/// MAX_LENGTH.
	/// </summary>
	[Mark(Mark.MarkType.CURSOR_STEP_2)]
	private void BuildSequence(Sequence sequence, Dot dot1, Dot dot2, Vector2 target)
	{
		int step = 0;
		Vector2 pos1 = dot1.dotObject.TfmCached.position;
		Vector2 pos2 = dot2.dotObject.TfmCached.position;
		Vector2 mid = new Vector2(pos1.x + pos2.x, pos1.y + pos2.y);
		mid *= 0.5f;
		float length = CalculateCrossLength(dot1, dot2, target) * Constants.PlayScene.CursorTangleTangle.MULTIPLIER_LENGTH;
		if (length > Constants.PlayScene.CursorTangleTangle.MAX_LENGTH)
		{
			length = Constants.PlayScene.CursorTangleTangle.MAX_LENGTH;
		}
		else
		{
			length = Mathf.Clamp(length, 0.1f, Constants.PlayScene.CursorTangleTangle.MAX_LENGTH);
		}
		// The offset is perpendicular to the line. A dot product of zero or more with the release
		// direction means it points toward the release side, so it is negated and the first swing
		// overshoots to the opposite side.
		Vector2 offset = CBUtility.Rotate(pos1 - pos2, 90f);
		if (Vector2.Dot(offset, target - mid) >= 0f)
		{
			offset *= -1f;
		}
		offset = offset.normalized * length;
		// The first swing is inserted at START_DURATION, right after the pull-back tween. Each
		// later start time is advanced by the duration after it has already been scaled by
		// MULTIPLIER_DURATION.
		float duration = Constants.PlayScene.CursorTangleTangle.START_DURATION * Constants.PlayScene.CursorTangleTangle.MULTIPLIER_DURATION;
		float insertTime = Constants.PlayScene.CursorTangleTangle.START_DURATION;
		Vector3 endValue = new Vector3();
		// First phase: each swing goes to mid plus offset, then the amplitude drops by
		// SUBTRACTOR_LENGTH and the sign flips so the next swing lands on the other side. It stops
		// when the offset is no longer above BOUNDARY_OF_TRANSITION or after LIMIT_CALC_COUNT
		// swings. It also stops when the subtraction reaches zero or less, and then length becomes
		// BOUNDDARY_OF_END.
		while (offset.magnitude > Constants.PlayScene.CursorTangleTangle.BOUNDARY_OF_TRANSITION && step < Constants.PlayScene.CursorTangleTangle.LIMIT_CALC_COUNT)
		{
			endValue.x = mid.x + offset.x;
			endValue.y = mid.y + offset.y;
			endValue.z = WorldPosZ;
			TweenParms parms = new TweenParms().Prop("position", endValue).Ease(EaseType.Linear).OnUpdate(UpdateCurvedLine);
			sequence.Insert(insertTime, HOTween.To(rtfmSpringDestination, duration, parms));
			// remaining and length hold the same reduced value after this line.
			float remaining = length -= Constants.PlayScene.CursorTangleTangle.SUBTRACTOR_LENGTH;
			offset = offset.normalized * (0f - length);
			duration *= Constants.PlayScene.CursorTangleTangle.MULTIPLIER_DURATION;
			insertTime += duration;
			step++;
			if (remaining <= 0f)
			{
				length = Constants.PlayScene.CursorTangleTangle.BOUNDDARY_OF_END;
				break;
			}
		}
		// Second phase: the amplitude is scaled by MULTIPLIER_LENGTH per swing, still alternating
		// sides. It runs until the offset is no longer above BOUNDDARY_OF_END or LIMIT_CALC_COUNT
		// more swings have been added.
		for (step = 0; offset.magnitude > Constants.PlayScene.CursorTangleTangle.BOUNDDARY_OF_END && step < Constants.PlayScene.CursorTangleTangle.LIMIT_CALC_COUNT; step++)
		{
			endValue.x = mid.x + offset.x;
			endValue.y = mid.y + offset.y;
			endValue.z = WorldPosZ;
			TweenParms parms2 = new TweenParms().Prop("position", endValue).Ease(EaseType.Linear).OnUpdate(UpdateCurvedLine);
			sequence.Insert(insertTime, HOTween.To(rtfmSpringDestination, duration, parms2));
			length *= Constants.PlayScene.CursorTangleTangle.MULTIPLIER_LENGTH;
			offset = offset.normalized * (0f - length);
			duration *= Constants.PlayScene.CursorTangleTangle.MULTIPLIER_DURATION;
			insertTime += duration;
		}
		// The last tween always lands the spring point exactly on the midpoint of the two dots.
		endValue.x = mid.x;
		endValue.y = mid.y;
		endValue.z = WorldPosZ;
		TweenParms parms3 = new TweenParms().Prop("position", endValue).Ease(EaseType.Linear).OnUpdate(UpdateCurvedLine);
		sequence.Insert(insertTime, HOTween.To(rtfmSpringDestination, duration, parms3));
	}

	/// <summary>
	/// Runs on every tween update so the curve follows the moving spring point.
	/// </summary>
	[Mark(Mark.MarkType.CURSOR_STEP_2)]
	private void UpdateCurvedLine()
	{
		tweeningLineDrawer.UpdateCurvedLineRenderer();
	}

	private void SetXMarkByVirtualCalculation(Dot selectedDot, Vector3 cursorPos)
	{
		// Only the values 1 and 2 in VirtualStep's result are read: they toggle the X mark on the
		// segment from dot1 and from dot2. An empty list hides both.
		List<int> list = __puzzleCtrl.board.VirtualStep(dragStartedLine, selectedDot);
		if (list.Count == 0)
		{
			CBUtility.SetActiveOptimizely(objXMark1, false);
			CBUtility.SetActiveOptimizely(objXMark2, false);
		}
		else
		{
			bool showXMark1 = list.Contains(1);
			bool showXMark2 = list.Contains(2);
			CBUtility.SetActiveOptimizely(objXMark1, showXMark1);
			CBUtility.SetActiveOptimizely(objXMark2, showXMark2);
			// DoFirstShowingXMarkEvent fires at most once until ClearCursor resets the flag.
			if (!__triggeredShowingXMark && (showXMark1 || showXMark2))
			{
				__triggeredShowingXMark = true;
				SingletonMonoBehaviour<EventCallbackManager>.Instance.DoFirstShowingXMarkEvent();
			}
			// Each X mark sits halfway between its end dot, flattened to z 0, and the pointer.
			// E.g. dot1 at (0,0,5) and pointer (2,4,0) put X mark 1 at (1,2,0).
			Vector3 xMark1Pos = CBUtility.SetZ(dragStartedLine.dot1.dotObject.TfmCached.position, 0f);
			xMark1Pos += cursorPos;
			xMark1Pos *= 0.5f;
			tfmXMark1.position = xMark1Pos;
			Vector3 xMark2Pos = CBUtility.SetZ(dragStartedLine.dot2.dotObject.TfmCached.position, 0f);
			xMark2Pos += cursorPos;
			xMark2Pos *= 0.5f;
			tfmXMark2.position = xMark2Pos;
		}
	}

	/// <summary>
	/// A missing dragged line is logged as an error; a missing focused dot just returns false.
	/// </summary>
	public bool IsPossibleToNextStep()
	{
		if (dragStartedLine == null)
		{
			Debugger.LogError("IsPossibleToNextStep : dragStartedLine == null", "[DEBUG]");
			return false;
		}
		if (focusedDot == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Places one pointer effect on each end dot of the given line, creating the effects on first
	/// use.
	/// </summary>
	public void BeginEffect(Line line)
	{
		CBUtility.SetActiveOptimizely(ObjEffect1.gameObject, true);
		CBUtility.SetActiveOptimizely(ObjEffect2.gameObject, true);
		ObjEffect1.position = line.dot1.dotObject.TfmCached.position;
		ObjEffect2.position = line.dot2.dotObject.TfmCached.position;
	}

	public void StopEffect()
	{
		CBUtility.SetActiveOptimizely(ObjEffect1.gameObject, false);
		CBUtility.SetActiveOptimizely(ObjEffect2.gameObject, false);
	}

	private void DrawCursorDot(Vector3 targetPos)
	{
		cursorDot.TfmCached.position = targetPos;
	}

	private void DrawCursorShadowDot(Vector3 targetPos)
	{
		cursorShadowDot.TfmCached.position = targetPos;
	}

	public void PauseTutorial()
	{
		isPausedTutorial = true;
	}

	public void ResumeTutorial()
	{
		isPausedTutorial = false;
	}
}
