using System.Collections;

// Marker of every handler the old Scene framework drives.
public interface IHandlerBase
{
}

public interface IGameScene : IHandlerBase
{
}

public interface IPopupWnd : IHandlerBase
{
}

public interface IUIOverlay : IHandlerBase
{
}

public interface IAnimationHandler
{
	IEnumerator CoShowAnimation();
	IEnumerator CoHideAnimation();
}
