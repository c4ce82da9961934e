/*
 * Puts one listed texture on this renderer's material, a random one on Start unless disabled.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class TextureSwitch : MonoBehaviour {
	public Texture2D[] textures;
	
	public bool useRandomTextureOnStart = true;
	
	void Start () {
		if(useRandomTextureOnStart)
			SetRandomTexture();
	}
	
	public void SetRandomTexture() {
		// Integer Random.Range excludes the maximum, giving 0 to Length minus 1.
		SetTexture(Random.Range(0, textures.Length));
	}
	
	public void SetTexture(int index) {
		renderer.material.mainTexture = textures[index];
	}
}
