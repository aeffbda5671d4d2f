using UnityEngine;
using UnityEngine.SceneManagement;

namespace Beldero.Utils {
	/// <summary>
	/// Scene switcher placed in a scene; LogoTap finds it to leave the logo screen.
	/// </summary>
	public class SceneFader : MonoBehaviour {

		public void LoadScene(int sceneIndex) {
			SceneManager.LoadScene(sceneIndex);
		}
	}
}
