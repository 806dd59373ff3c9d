// Stand-in for Unity's scene management (UnityEngine.SceneManagement): the host starts each scene
// it builds from an empty one.
namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>Removes every object and coroutine, and puts game time, input and the services'
		/// stand-ins back to their start.</summary>
		public static void NewScene() {
			GameObject.scene.Clear();
			MonoBehaviour.ClearCoroutines();
			Time.timeAsDouble = 0;
			Time.frameCount = 0;
			Input.keysReleased.Clear();
			Application.Clear();
			UnityEngine.Advertisements.Advertisement.Clear();
			Wazzapps.WazzappsAds.Clear();
			PlatformDialog.Clear();
		}
	}
}
