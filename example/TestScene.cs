// Scene 2, the character test scene, as a Unity scene would hold it: a button per character, and the
// game screen that plays the chosen character's drawing.
using System;
using UnityEngine;

/// <summary>
/// A test scene with the same character pool as the game.
/// </summary>
public static class TestScene {
	/// <summary>
	/// Both screens start inactive under the switcher. The start screen gets one button per child
	/// of the pool, and so one per AlphabetsData.Pers value, each named after its character.
	/// </summary>
	public static void Build() {
		var camera = new GameObject("Main Camera", typeof(Camera), typeof(Animation), typeof(Caltavel_SuperCamera));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		var switcher = new GameObject("TestScreens").AddComponent<Evrania_test_Switcher>();
		switcher.startScreenObj = new GameObject("TestStartScreen", typeof(Evrania_test_StartScreen));
		switcher.startScreenObj.transform.SetParent(switcher.transform, false);
		switcher.startScreenObj.SetActive(false);
		switcher.drawScreenObj = new GameObject("TestGameScreen");
		switcher.drawScreenObj.transform.SetParent(switcher.transform, false);
		switcher.drawScreenObj.SetActive(false);
		var game = switcher.drawScreenObj.AddComponent<Evrania_test_Game>();
		game.persPool = GameRound.PersPool(switcher.drawScreenObj.transform);
		game.persContainerTr = new GameObject("PersContainer").transform;
		game.persContainerTr.SetParent(switcher.drawScreenObj.transform, false);
		game.persCameraAnimation = camera.GetComponent<Animation>();
		// Sends the same "StopGame" with "end" as GameRound's HomeButton.
		var home = new GameObject("HomeButton", typeof(BoxCollider), typeof(SpriteGUIWidget)).GetComponent<SpriteGUIWidget>();
		home.transform.SetParent(switcher.drawScreenObj.transform, false);
		home.message = "StopGame";
		home.argument = "end";
		foreach (Transform pers in game.persPool) {
			var button = new GameObject(pers.name, typeof(BoxCollider), typeof(Evrania_test_Touch));
			button.transform.SetParent(switcher.startScreenObj.transform, false);
		}
	}
}
