/*
 * Changes a sprite renderer's look based on its sprite name. One routine loads a normal map
 * texture from resources and assigns a new bumped material. The other replaces the sprite with a
 * lightened variant from the asset manager. Both try name variants in turn and log a warning when
 * none match.
 */
using UnityEngine;

public class NormalMapMaterial : MonoBehaviour {

	public bool loadLightSprites;
	public bool enableNormalMaps;

	void Start () {
	}

	private void LoadNormalMaps() {
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		string spriteName = spriteRenderer.sprite.name;
		// Stripping the light suffix lets a lightened sprite find its original's normal map. For
		// example, hull_red_light becomes hull_red and tries hull_red_normal, then hull_redNormal,
		// then hull_normal.
		spriteName = spriteName.Replace("_light", string.Empty);

		Texture normalMap = Resources.Load<Texture>("NormalMaps/" + spriteName + "_normal");
		if (normalMap == null) {
			normalMap = Resources.Load<Texture>("NormalMaps/" + spriteName + "Normal");
		}

		if (normalMap == null) {
			spriteName = spriteName.Replace("_red", string.Empty);
			spriteName = spriteName.Replace("_blue", string.Empty);

			normalMap = Resources.Load<Texture>("NormalMaps/" + spriteName + "_normal");
		}

		if (normalMap == null) {
			Debug.LogWarning("Couldn't find normal map for " + spriteName);
		} else {
			// Each successful call creates a new material instance for this renderer alone.
			Material newMat = new Material(Shader.Find("Custom/Custom-DoubleFaced-Alpha-Bumped"));
			newMat.SetTexture("_BumpMap", normalMap);
			spriteRenderer.material = newMat;
		}
	}

	// Replaces the sprite with its lightened version. Lightened sprites must always have the orginal sprite in it's name + suffix
	private void LoadLightSprites() {

		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		string spriteName = spriteRenderer.sprite.name;

		Sprite light = SingletonBase<AssetManager>.Instance.GetSprite(spriteName + "_light");
		if (light == null) {
			// The fallback looks up the plain sprite name, without the light suffix.
			light = SingletonBase<AssetManager>.Instance.GetSprite(spriteName);
		}
		if (light == null) {
			// Try again with other colors removed
			spriteName = spriteName.Replace("_red", string.Empty);
			spriteName = spriteName.Replace("_blue", string.Empty);
			light = SingletonBase<AssetManager>.Instance.GetSprite(spriteName + "_light");
		}
		if (light == null) {
			Debug.LogWarning("Couldn't find light version of the sprite for: " + spriteName);
		} else {
			// Set loaded, lighed sprite to the sprite renderer
			spriteRenderer.sprite = light;
		}
	
	}
}
