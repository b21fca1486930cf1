/*
 * Extension helpers for tk2d: sprite corner points taken from the bounds, an enabled or disabled
 * look that also toggles the collider, and a material copy for each text mesh.
 */
using UnityEngine;

public static class Tk2dHelper {

	/// <summary>
	/// Indices into the array that GetCorners returns.
	/// </summary>
	public const int BOTTOMLEFT = 0;
	public const int BOTTOMRIGHT = 1;
	public const int TOPLEFT = 2;
	public const int TOPRIGHT = 3;

	/// <summary>
	/// Gets the 4 corners of bound-box encapsulating the sprite.
	/// </summary>
	/// <returns>The corners.</returns>
	/// <param name="sprite">Sprite.</param>
	public static Vector3[] GetCorners(this tk2dSprite sprite) {
		var bounds = sprite.GetBounds();
		float centerX = bounds.center.x;
		float centerY = bounds.center.y;
		float boundSizeX = bounds.extents.x;
		float boundSizeY = bounds.extents.y;
		// Each corner is the center plus or minus the half-extents, with z set to 0. For example,
		// center (2,3) with extents (1,0.5) gives bottom-left (1,2.5) and top-right (3,3.5).
		return new Vector3[] {
			new Vector3(centerX - boundSizeX, centerY - boundSizeY, 0f),
			new Vector3(centerX + boundSizeX, centerY - boundSizeY, 0f),
			new Vector3(centerX - boundSizeX, centerY + boundSizeY, 0f),
			new Vector3(centerX + boundSizeX, centerY + boundSizeY, 0f)
		};
	}

	private static readonly Color ACTIVE = new Color(1f, 1f, 1f);
	private static readonly Color DEACTIVE = new Color(0.5f, 0.5f, 0.5f);
	public static void SetSpriteActiveColor(this tk2dSprite sprite, bool enable) {
		if(sprite == null) {
			return;
		}
		sprite.color = enable ? ACTIVE : DEACTIVE;
		var collider = sprite.GetComponent<Collider>();
		collider.enabled = enable;
	}

	public static void CreateNewMat(this tk2dTextMesh textMesh) {
		MeshRenderer renderer = textMesh.GetComponent<MeshRenderer>();

		if(renderer == null) {
			return;
		}

		// Assigns a copy of the current material to this renderer, so edits to it stay on this
		// object.
		Material material = Object.Instantiate(renderer.material) as Material;
		renderer.material = material;
	}
}
