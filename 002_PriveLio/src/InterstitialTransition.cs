/*
 * Shows an interstitial ad when leaving a scene; SetCond must supply the scene name and direction
 * first, and it also turns off the input lock.
 */
using System.Collections;

using UnityEngine;

public class InterstitialTransition : Transition
{
	private string sceneName;
	private bool isEnter;

	public InterstitialTransition()
	{
	}
	
	public override string Name	{ get { return "Interstitial"; } }
	
	public void SetCond(string sceneName_, bool isEnter_)
	{
		sceneName = sceneName_;
		isEnter = isEnter_;

		// 광고가 끝나기를 기달리는 동안 루핑화면이 보이면 광고가 방해된다
		this.needLock = false;
	}

	public override IEnumerator CoTransitionIn(float duration)
	{
		// 인터스티셜은 IN될 때에는 별 방법이 없다
		yield return null;
		yield break;
	}
	
	public override IEnumerator CoTransitionOut(float duration)
	{
		Debugger.Log("InterstitialTransition.CoTransitionOut");
		// 광고가 show될 것이라는 기대를 갖고 호출된 것이므로, 조건이 맞지 않은 사태라면 여기서 터뜨려 버린다.
		Debugger.Assert(!string.IsNullOrEmpty(this.sceneName));
		Debugger.Assert(PriveLio.Context.AdManager.IsPossibleToShowInterstitial(this.sceneName, this.isEnter));
		
		// Does not wait for the ad: one frame later the leave hooks run. The callback clears
		// sceneName, so reusing this instance without a new SetCond fails the assert.
		PriveLio.Context.AdManager.ShowInterstitial(this.sceneName, this.isEnter, delegate(bool success)
		{
			sceneName = null;
		});
		
		yield return null;
	}
}
