/*
 * Spotlight-style transition keyed "Custom"; the overlay is shown when leaving and hidden when
 * entering after an extra 0.2 s delay, both waiting the full duration.
 */
using System.Collections;

using UnityEngine;

public class CustomTransition : Transition
{
	public CustomTransition()
	{
	}
	
	public override string Name	{ get { return "Custom"; } }
	
	public override IEnumerator CoTransitionIn(float duration)
	{
		yield return new WaitForSeconds(0.2f);

		GUISceneSpotlight.Hide(duration, "Custom");
		yield return new WaitForSeconds(duration);

		yield break;
	}
	
	public override IEnumerator CoTransitionOut(float duration)
	{
		GUISceneSpotlight.Show(duration, "Custom");
		yield return new WaitForSeconds(duration);
		yield break;
	}
}
