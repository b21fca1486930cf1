/*
 * Draws a tinted full-screen overlay during OnGUI whenever fadeColor has alpha above zero. The
 * static FadeIn and FadeOut first create an instance if none exists, then use HOTween to animate
 * fadeColor toward black at a target alpha.
 */
using UnityEngine;
using Holoville.HOTween;
using SeltaVex;
using PriveLio;

public class GUISceneFader : SingletonMonoBehaviour<GUISceneFader>
{
    private GUIStyle backgroundStyle;
    /// <summary>
    /// The default alpha of 0.3 means a newly created fader shows a dim overlay at once, until
    /// FadeIn tweens it to zero.
    /// </summary>
    public Color fadeColor = new Color(0.0f, 0.0f, 0.0f, 0.3f);
    
    // Use this for initialization
    void Start () {

        backgroundStyle = new GUIStyle();
        backgroundStyle.normal.background = CyvaVio.CreateDummyTexture(32, 32, Color.black);
    }

    public static void ValidateInstance()
    {
        if (Instance == null)
        {
            GameObjectExt.CreateTemporaryGameObjectWithComponent<GUISceneFader>();
        }
    }

    public static void FadeIn(float sec)
    {
        ValidateInstance();

        // HOTween finds the field by its name string, so this string must match the fadeColor
        // field name exactly.
        HOTween.To(Instance, sec, "fadeColor", new Color(0.0f, 0.0f, 0.0f, 0.0f));
    }

    public static void FadeOut(float sec, float alpha)
    {
        ValidateInstance();

        HOTween.To(Instance, sec, "fadeColor", new Color(0.0f, 0.0f, 0.0f, alpha));
    }


    void OnGUI()
    {
        if (fadeColor.a > 0.0f)
        {
            GUI.color = fadeColor;
            GUI.depth = -1000;
            // The rect runs from -10 to exactly Screen.width and Screen.height. The null content
            // draws only the style's black background, tinted by GUI.color, and the low depth puts
            // it over other OnGUI drawing.
            GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), (Texture)null, backgroundStyle);
        }
    }
}
