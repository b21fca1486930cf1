/*
 * Base for scene transitions: TranslateIn and TranslateOut bracket a subclass's animation
 * coroutine with the scene enter or leave hooks, locking input around it unless a subclass clears
 * needLock.
 */
using System.Collections;
using UnityEngine;

public abstract class Transition
{
	public abstract	string Name	{ get; }
	public abstract IEnumerator CoTransitionIn(float duration);
	public abstract IEnumerator CoTransitionOut(float duration);

	// 트랜지션을 수행하는 동안에 입력이 무시되는지 여부
	protected bool needLock = true;

	protected Transition()
	{
	}
	
	public IEnumerator TranslateIn(float duration, object param)
	{
		// needLock is read at the start and again at the end, so changing it while a transition
		// runs would leave Lock and Unlock unbalanced.
		if (needLock)
		{
			Scene.Lock();
		}

		Scene.OnWillEnterScene(param);
		
		yield return TaskManager.StartCoroutine(CoTransitionIn(duration));
		
		Scene.OnDidEnterScene();

		if (needLock)
		{
			Scene.Unlock();
		}
	}
	
	public IEnumerator TranslateOut(float duration, GameObject nextScene)
	{
		if (needLock)
		{
			Scene.Lock();
		}

		Scene.OnWillLeaveScene();
		
		yield return TaskManager.StartCoroutine(CoTransitionOut(duration));
		
		Scene.OnDidLeaveScene(nextScene);

		if (needLock)
		{
			Scene.Unlock();
		}
	}
}
