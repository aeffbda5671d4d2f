/*
 * A touch stores this object's name as the character to load, then switches to the game.
 */
using UnityEngine;

public class Evrania_test_Touch : ButtonWidget {

	protected override void DoTouch() {
		Evrania_test_Game.persName = gameObject.name;
		Evrania_test_Switcher.LoadGame ();
	}

}
