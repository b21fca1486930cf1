/*
 * Builds, on first use, a screen-space overlay canvas holding a dark full-screen panel with a
 * centred white status label, and pairs it with the platform's native activity indicator. Show and
 * Hide create the single shared instance through Initialize when needed. Adding the component
 * there runs Awake, which builds the child hierarchy and caches the label that the Text property
 * reads and writes.
 */
using UnityEngine;

public class IndicatorWithMessage : MonoBehaviour
{
    static IndicatorWithMessage instance;
    UnityEngine.UI.Text message;

    public string Text
    {
        get
        {
            return message.text;
        }
        set
        {
            Debugger.Assert(message != null, "IndicatorWithMessage.Text : Message is null.");
            message.text = value;
        }
    }

    void Awake()
    {
        // Returns early once the label exists, so the panel and text are built only once per
        // component.
        if (message != null)
            return;

        var panel = new GameObject("Panel");
        var panelRectTransform = panel.AddComponent<RectTransform>();
        panelRectTransform.SetParent(GetComponent<RectTransform>(), false);

        // Anchors at 0 and 1 with zero offsets make the panel fill the whole canvas, and its black
        // image at alpha 0.8 dims whatever lies behind it.
        panelRectTransform.pivot = Vector2.one * 0.5f;
        panelRectTransform.anchorMin = Vector2.zero;
        panelRectTransform.anchorMax = Vector2.one;
        panelRectTransform.offsetMin = Vector2.zero;
        panelRectTransform.offsetMax = Vector2.zero;

        panel.AddComponent<CanvasRenderer>();
        var image = panel.AddComponent<UnityEngine.UI.Image>();
        image.color = new Color(0, 0, 0, 0.8f);

        var text = new GameObject("Text");
        var textRectTransform = text.AddComponent<RectTransform>();
        textRectTransform.SetParent(panelRectTransform, false);

        textRectTransform.pivot = Vector2.one * 0.5f;
        // Both anchors sit at half height, so the label spans the full panel width and stays
        // vertically centred.
        textRectTransform.anchorMin = new Vector2(0f, 0.5f);
        textRectTransform.anchorMax = new Vector2(1f, 0.5f);

        text.AddComponent<CanvasRenderer>();
        message = text.AddComponent<UnityEngine.UI.Text>();
        message.font = Resources.Load("SystemFont") as Font;
        message.alignment = TextAnchor.MiddleCenter;
        message.resizeTextForBestFit = true;
        message.resizeTextMaxSize = 30;
        message.color = Color.white;


        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
    }

    public static void Show(string message)
    {
        if (instance == null)
            Initialize();

        instance.gameObject.SetActive(true);
        instance.Text = message;
        Handheld.StartActivityIndicator();
    }

    public static void Hide()
    {
        // Calling Hide before any Show still creates the overlay, then deactivates it at once.
        if (instance == null)
            Initialize();

        Handheld.StopActivityIndicator();
        instance.gameObject.SetActive(false);
    }

    static void Initialize()
    {
        if (instance != null)
            return;
        
        var obj = new GameObject("__IndicatorWithMessage__");
        obj.AddComponent<RectTransform>();

        var canvas = obj.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;

        // AddComponent runs Awake on the new component, so the label exists before Show sets its
        // text.
        instance = obj.AddComponent<IndicatorWithMessage>();
    }
}
