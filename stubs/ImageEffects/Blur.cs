// Stand-in for the standard-assets camera blur image effect: the settings the game sets on it. Nothing renders.
using UnityEngine;

public class Blur : MonoBehaviour
{
	public int downsample;
	public float blurSize;
	public int blurIterations;
	public Shader blurShader;
}
