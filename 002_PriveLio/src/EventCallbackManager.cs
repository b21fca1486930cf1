using UnityEngine;

// Hands game events to the listeners registered for them. A registration holds for the next
// event of its kind only; Clear drops every registration.
public class EventCallbackManager : SingletonMonoBehaviour<EventCallbackManager>
{
	public delegate void VoidDelegate();
	public delegate void GenericDelegate<T>(T value);

	VoidDelegate __onPuzzleOneSucceededStep;
	VoidDelegate __onGlobalCurtainClick;

	public void RegisterPuzzleOneSucceededStepEvent(VoidDelegate callback)
	{
		__onPuzzleOneSucceededStep += callback;
	}

	public void RegisterGlobalCurtainClickEvent(VoidDelegate callback)
	{
		__onGlobalCurtainClick += callback;
	}

	public void DoPuzzleOneStepEvent()
	{
		Fire(ref __onPuzzleOneSucceededStep);
	}

	public void DoClickGlobalCurtain()
	{
		Fire(ref __onGlobalCurtainClick);
	}

	// Nothing registers for these two yet.
	public void DoUndoEventByPressingDot()
	{
	}

	public void DoFirstShowingXMarkEvent()
	{
	}

	public void Clear()
	{
		__onPuzzleOneSucceededStep = null;
		__onGlobalCurtainClick = null;
	}

	static void Fire(ref VoidDelegate listeners)
	{
		VoidDelegate fired = listeners;
		listeners = null;
		if (fired != null)
			fired();
	}
}
