using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine.EventSystems;

/// <summary>
/// UGUI Button.
/// </summary>
public class UGUIButton : Button {

	public float enableDelay = 0.5f;
	public bool tweenScale = false;
	public bool playDefaultSound = true;


	private Sequence __sequence;


	[NonSerialized]
	private DateTime? __timeDest = null;
	private bool __forcedUpdated;

	[NonSerialized]
	public bool? markedStatus = null;


	/// <summary>
	/// Graphics to tween color
	/// </summary>
	public List<Graphic> otherGraphicList = new List<Graphic>();

	public override void OnPointerClick (PointerEventData eventData) {
		__forcedUpdated = false;

		if(!interactable) {
			return;
		}

		var currentTime = DateTime.Now;
		if(__timeDest != null && currentTime <= __timeDest) {
			return;
		}

		if(playDefaultSound) {
			BMSoundHelper.Play("3_button", false);
		}
			
		if(tweenScale) {
			var rtf = transform as RectTransform;

			if(__sequence != null) {
				HOTween.Complete(__sequence);
			}
			__sequence = new Sequence();
			__sequence.Append(HOTween.To(rtf, 0.1f, "localScale", new Vector3(1.1f, 1.1f, 1.0f)));
			__sequence.Append(HOTween.To(rtf, 0.1f, "localScale", new Vector3(1.0f, 1.0f, 1.0f)));
			__sequence.Play();

		}

		base.OnPointerClick(eventData);

		if(__forcedUpdated) {
			return;
		}

		interactable = false;

		__timeDest = currentTime.AddSeconds(enableDelay);
	}

	private void Update() {
		if(!__timeDest.HasValue) {
			return;
		}

		if(DateTime.Now > __timeDest.Value) {
			__timeDest = null;
			interactable = true;
		}
	}

	/// <summary>
	/// Changes the interactable to.
	/// If you execute this method many times, returns same result.
	/// </summary>
	/// <param name="interactableTo">If set to <c>true</c> interactable to.</param>
	public void ChangeInteractableTo(bool interactableTo) {
		ForcedUpdateTransitionToEnd();
		interactable = interactableTo;
	}

	/// <summary>
	/// Changes the only transition to.
	/// Only change the color of this component.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void ChangeOnlyTransitionTo(bool enable) {
		markedStatus = enable;
		DoStateTransition(SelectionState.Normal, true);
	}

	/// <summary>
	/// Update the state of this button forcely in order to make sure that the result is same irrelevant to time status.
	/// </summary>
	private void ForcedUpdateTransitionToEnd() {
		__timeDest = null;
		__forcedUpdated = true;
	}

	protected override void DoStateTransition (SelectionState state, bool instant) {
		if(markedStatus != null) {
			state = markedStatus == true ? SelectionState.Normal : SelectionState.Disabled;
			instant = true;
		}
		base.DoStateTransition(state, instant);
		Color color;
		switch(state) {
		case SelectionState.Normal:
			color = colors.normalColor;
			break;
		case SelectionState.Highlighted:
			color = colors.highlightedColor;
			break;
		case SelectionState.Pressed:
			color = colors.pressedColor;
			break;
		case SelectionState.Disabled:
			color = colors.disabledColor;
			break;
		default:
			color = Color.black;
			break;
		}

		if(transition == Transition.ColorTint) {
			StartOtherColorTween(color * colors.colorMultiplier, instant);
		}
	}


	protected override void InstantClearState() {
		base.InstantClearState();
		if(transition == Transition.ColorTint) {
			StartOtherColorTween(Color.white, true);
		}
	}



	private void StartOtherColorTween(Color targetColor, bool instant) {
		otherGraphicList.ForEach((Graphic graphic) => {
			graphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
		});
	}
}
