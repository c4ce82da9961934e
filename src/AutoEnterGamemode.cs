/*
 * One second after this object starts, starts the configured gamemode at the given chapter and
 * level.
 */
using UnityEngine;

public class AutoEnterGamemode : MonoBehaviour {

	public Gamemode gamemode;
	public int chapter;
	public int level;

	void Start () {
		this.DoAfterSeconds(1f, () => {
			GamemodeManager.instance.InitiateGamemode(gamemode, chapter, level);
		}, false);
	}

}
