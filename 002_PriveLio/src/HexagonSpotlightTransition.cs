/*
 * Drives the shared spotlight overlay with the "HexagonSpotlight" key: it shows over duration on
 * leave, and on enter a 0.2 s pause before hiding adds 0.2 s to the entry time.
 */
using System.Collections;

using UnityEngine;

public class HexagonSpotlightTransition : Transition
{
	public HexagonSpotlightTransition()
	{
	}
	
    public override string Name { get { return "HexagonSpotlight"; } }
	
	public override IEnumerator CoTransitionIn(float duration)
	{
		yield return new WaitForSeconds(0.2f);

		GUISceneSpotlight.Hide(duration, "HexagonSpotlight");
		yield return new WaitForSeconds(duration);
		yield break;
	}
	
	public override IEnumerator CoTransitionOut(float duration)
	{
		GUISceneSpotlight.Show(duration, "HexagonSpotlight");
		yield return new WaitForSeconds(duration);
		yield break;
	}
}
