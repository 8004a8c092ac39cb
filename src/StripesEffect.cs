/*
 * Blits each rendered camera image through material into the destination, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StripesEffect : MonoBehaviour {
	public Material material;

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit(source, destination, material);
	}
}
