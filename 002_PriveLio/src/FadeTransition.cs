/*
 * Fades the scene in or out through the shared fader and waits the same duration, so the
 * transition ends when the fade should be complete.
 */
using System.Collections;

using UnityEngine;

public class FadeTransition : Transition
{
	public FadeTransition()
	{
	}
	
	public override string Name	{ get { return "Fade"; } }

	public override IEnumerator CoTransitionIn(float duration)
	{
		GUISceneFader.FadeIn(duration);
		yield return new WaitForSeconds(duration);
		yield break;
	}

	public override IEnumerator CoTransitionOut(float duration)
	{
		GUISceneFader.FadeOut(duration, 1.0f);
		yield return new WaitForSeconds(duration);
		yield break;
	}
}
