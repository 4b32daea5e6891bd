/*
 * Connects Unity's scene events, scene queries and JSON serializer to UnityDependency on the first
 * Awake, turning each Scene into a SceneCompat through Wrap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using TapjoyUnity.Internal.UnityCompat;

namespace TapjoyUnity.Internal {
	public sealed class TapjoyUnityInit : MonoBehaviour {
		private static bool initialized = false;

		private void Awake() {
			// The flag is static, so later instances and scene reloads never add the handlers
			// again.
			if (initialized) {
				return;
			}

			initialized = true;

			ApiBindingAndroid.Install();

			SceneManager.activeSceneChanged += (oldScene, newScene) => UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
			SceneManager.sceneLoaded += (scene, mode) => UnityDependency.OnSceneLoaded(Wrap(scene), (int) mode);
			SceneManager.sceneUnloaded += scene => UnityDependency.OnSceneUnloaded(Wrap(scene));

			UnityDependency.sceneCount = () => SceneManager.sceneCount;
			UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
			UnityDependency.GetSceneAt = index => Wrap(SceneManager.GetSceneAt(index));

			UnityDependency.ToJson = JsonUtility.ToJson;
		}

		private static SceneCompat Wrap(Scene scene) => new SceneCompat(
			scene,
			scene.IsValid(),
			scene.buildIndex,
			scene.name,
			scene.path
		);
	}
}
