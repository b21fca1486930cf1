/*
 * Abstract base for components that supply show and hide animation coroutines.
 */
using System.Collections;
using PriveLio;

public abstract class UGUIAnimationHandler : CachedMonoBehaviour 
{
    public abstract IEnumerator CoShowAnimation();
    public abstract IEnumerator CoHideAnimation();
}
