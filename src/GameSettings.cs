using UnityEngine;

public static class GameSettings {
	// Fall speed utilizd by bunnies and spawned entities.
	// This should be kept here, since some things like
	// Big Bouncers happen in a loop basis, and therefore
	// exit and re-enter the fall at the same speed.
	public static float fallSpeed = 5;
}
