/*
 * Same flow as the plain spotlight but passes the "StarSpotlight" key to the overlay; leaving
 * shows it over duration, and entering pauses 0.2 s and then hides it.
 */
using System.Collections;

using UnityEngine;

public class StarSpotlightTransition : Transition
{
	public StarSpotlightTransition()
	{
	}
	
    public override string Name { get { return "StarSpotlight"; } }
	
	public override IEnumerator CoTransitionIn(float duration)
	{
		yield return new WaitForSeconds(0.2f);

		GUISceneSpotlight.Hide(duration, "StarSpotlight");
		yield return new WaitForSeconds(duration);
		yield break;
	}
	
	public override IEnumerator CoTransitionOut(float duration)
	{
		GUISceneSpotlight.Show(duration, "StarSpotlight");
		yield return new WaitForSeconds(duration);
		yield break;
	}
}
