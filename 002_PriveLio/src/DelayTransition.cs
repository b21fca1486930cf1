/*
 * Transition with no visual effect that just waits the given seconds in both directions; a zero or
 * negative duration skips the wait entirely.
 */
using System.Collections;

using UnityEngine;

public class DelayTransition : Transition
{
	public DelayTransition()
	{
	}
	
    public override string Name { get { return "Delay"; } }
	
	public override IEnumerator CoTransitionIn(float duration)
	{
		if (duration > 0.0f)
		{
			yield return new WaitForSeconds(duration);
		}
		
		yield break;
	}
	

	public override IEnumerator CoTransitionOut(float duration)
	{
		if (duration > 0.0f)
		{
			yield return new WaitForSeconds(duration);
		}
		
		yield break;
	}
}
