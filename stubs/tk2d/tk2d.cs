// Stand-in for the 2D Toolkit plug-in: the three component types CBUtility.SetToEnable reads (a clickable
// item, a sprite and a text mesh with their tint colour). Nothing draws them.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour { }

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class tk2dTextMesh : MonoBehaviour
{
	public Color color = Color.white;
}

public class tk2dCameraSettings
{
	public enum OrthographicOrigin { BottomLeft, Center }
	public OrthographicOrigin orthographicOrigin = OrthographicOrigin.Center;
}

public class tk2dCamera : MonoBehaviour
{
	public tk2dCamera InheritConfig;
	public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();
	public Rect ScreenExtents;
}
