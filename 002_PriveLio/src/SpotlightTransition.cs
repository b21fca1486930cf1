/*
 * Spotlight transition that drives the shared spotlight overlay with the "Spotlight" key. Entering
 * waits a fixed 0.2 s before hiding it, so a 0.5 s duration takes 0.7 s in total.
 */
using System.Collections;

using UnityEngine;

public class SpotlightTransition : Transition
{
	public SpotlightTransition()
	{
	}
	
    public override string Name { get { return "Spotlight"; } }
	
	public override IEnumerator CoTransitionIn(float duration)
	{
		yield return new WaitForSeconds(0.2f);

		GUISceneSpotlight.Hide(duration, "Spotlight");
		yield return new WaitForSeconds(duration);
		yield break;
	}
	
	public override IEnumerator CoTransitionOut(float duration)
	{
		GUISceneSpotlight.Show(duration, "Spotlight");
		yield return new WaitForSeconds(duration);
		yield break;
	}
}
