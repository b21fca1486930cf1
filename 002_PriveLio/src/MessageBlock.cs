/*
 * Parents a prebuilt block made of a circle, a message text and a backdrop plane to a camera,
 * sizes the parts to the camera's visible area and centres them. Hide fades the plane out and
 * deactivates the block when the fade callback runs. Show must receive the camera the block should
 * cover, while Text and SetPlaneColor act on the child objects directly.
 */
using UnityEngine;
using SeltaVex;

public class MessageBlock : MonoBehaviour
{
    public GameObject circle;
    public GameObject message;
    public GameObject plane;
    public float fadeTarget = 0.5f;	// 이 블럭의 fade가 멈추는 값

    public string Text
    {
        get { return message.GetComponent<TextMesh>().text; }
        set { message.GetComponent<TextMesh>().text = value; }
    }

    public void Show(Camera cam)
    {
        // Attaching the block to the camera makes the local positions below camera-relative,
        // placing the block 1 unit in front of it.
        transform.parent = cam.transform;

        plane.FadeIn(0.3f, fadeTarget, null);
        circle.Round(28, 60f, false);

        transform.localPosition = new Vector3(0, 0, 1f);
        UpdateScale(cam);


        var tk2Dcam = cam.GetComponent<tk2dCamera>();
        if (tk2Dcam != null)
        {
            var cameraSettings = tk2Dcam.InheritConfig == null ? tk2Dcam.CameraSettings : tk2Dcam.InheritConfig.CameraSettings;
            // With a bottom-left origin the tk2d view starts at a corner rather than at the
            // centre, so the block is moved to the middle of ScreenExtents.
            if (cameraSettings.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft)
            {
                var screenExtents = tk2Dcam.ScreenExtents;
                transform.localPosition = new Vector3(
                    screenExtents.x + screenExtents.width * 0.5f,
                    screenExtents.y + screenExtents.height * 0.5f,
                    1f
                    );
            }
        }
    }

    public void Hide()
    {
        plane.FadeOut(0.3f, false, () => gameObject.SetActive(false));
    }

    // 배경색을 설정한다.
    public void SetPlaneColor(Color color)
    {
        plane.GetComponent<Renderer>().material.color = color;
    }

    void UpdateScale(Camera cam)
    {
        Debugger.Assert(cam != null);
        Vector3 camScale = GetCameraScale(cam);
        // The plane takes the full visible width and height, while the circle and message scale
        // uniformly with width only, so they keep their shape on any aspect ratio.
        circle.transform.localScale = Vector3.one * camScale.x;
        message.transform.localScale = Vector3.one * (camScale.x * 0.022500057f);
        message.transform.localPosition = new Vector3(0, -0.15f * camScale.x, 1f);
        plane.transform.localScale = camScale;
    }

    Vector3 GetCameraScale(Camera cam)
    {
        var tk2dcam = cam.GetComponent<tk2dCamera>();
        if (tk2dcam != null)
        {
            return new Vector3(tk2dcam.ScreenExtents.width, tk2dcam.ScreenExtents.height, 1f);
        }

        // Without tk2d, an orthographic size of 5 at aspect 16/9 gives a height of 10 and a width
        // of about 17.78.
        float size = cam.orthographicSize * 2;
        return new Vector3(size * cam.aspect, size, 1f);
    }

}
