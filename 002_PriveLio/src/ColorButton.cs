/*
 * Tints a target object's tk2d sprite, sliced sprite, text mesh and plane components while a
 * tk2dButton is held. The down event applies downColor, optionally re-picked at random from a
 * fixed palette. The up event applies either upColor or the colour captured at Start. Components
 * are looked up once in Awake, and every missing one is skipped.
 */
using UnityEngine;

public class ColorButton : MonoBehaviour 
{
	public tk2dButton button;
	public GameObject targetObject;
	public bool upColorOriginal = false;
	public bool randomColor = false;

	public Color downColor = Color.white;
	public Color upColor = Color.white;
	public Color originalColor = Color.white;

	private tk2dSprite sprite;
	private tk2dSlicedSprite slicedSprite;
	private tk2dTextMesh textMesh;
	private PlaneRoundSpotObject planeRound;
	private PlaneMeshObject planeMesh;

	/// <summary>
	/// Palette for randomColor; Random.Range(0, 6) excludes the upper bound, so any of the six
	/// entries can be picked.
	/// </summary>
	private static Color[] colors = {Color.red, Color.green, Color.blue, Color.cyan, Color.magenta, Color.yellow};

	/// <summary>
	/// button and targetObject must be assigned before Awake, since both are used without null
	/// checks.
	/// </summary>
	void Awake()
    {
        button.ButtonDownEvent += OnMsgButtonDown;
        button.ButtonUpEvent += OnMsgButtonUp;

        sprite = targetObject.GetComponent<tk2dSprite>();
        slicedSprite = targetObject.GetComponent<tk2dSlicedSprite>();
        textMesh = targetObject.GetComponent<tk2dTextMesh>();
        planeRound = targetObject.GetComponent<PlaneRoundSpotObject>();
        planeMesh = targetObject.GetComponent<PlaneMeshObject>();

        if (randomColor)
        {
        	int r = Random.Range(0, colors.Length);
        	downColor = colors[r];
    	}
	}

	void Start()
	{
		SetOriginalColor();
	}

	/// <summary>
	/// When several components are present, each later check overwrites the earlier one, so
	/// planeMesh's colour wins over planeRound, textMesh and the sprites.
	/// </summary>
	public void SetOriginalColor()
    {
	    if (null != sprite)	{
	    	originalColor = sprite.color;
    	}

	    if (null != slicedSprite){
	    	originalColor = slicedSprite.color;
    	}

	    if (null != textMesh){
	    	originalColor = textMesh.color;
    	}

	    if (null != planeRound) {
	    	originalColor = planeRound.color;
    	}

	    if (null != planeMesh) {
	    	originalColor = planeMesh.color;
    	}
	}

    void OnMsgButtonDown(tk2dButton button)
    {
    	if (randomColor) {
        	int r = Random.Range(0, colors.Length);
        	downColor = colors[r];
    	}

    	ChangeColor(downColor);
    }

    void OnMsgButtonUp(tk2dButton button)
    {
    	if (upColorOriginal) {
    		ChangeColor(originalColor);
    	}
    	else{
    		ChangeColor(upColor);
    	}
	}

	void ChangeColor(Color tempColor)
	{
		if (null != sprite)	{
	    	sprite.color = tempColor;
    	}

	    if (null != slicedSprite){
	    	slicedSprite.color = tempColor;
    	}

	    if (null != textMesh){
	    	textMesh.color = tempColor;
	    	// Commit makes the text mesh rebuild so the new colour shows.
	    	textMesh.Commit();
    	}

	    if (null != planeRound) {
	    	planeRound.color = tempColor;
    	}

	    if (null != planeMesh) {
	    	planeMesh.color = tempColor;
    	}
	}
}
