/*
 * On any trigger entry before the level is complete, plays one limb sound per collected pickup
 * plus one, 100 ms apart, then loads "Game". For example, two pickups give three sounds.
 */
using UnityEngine;
using System.Threading;

public class DeathCollision : MonoBehaviour {

	private void OnTriggerEnter(Collider other) {

		GameObject engine = GameObject.Find("gameEngine");
		GameEngine gameEngine = engine.GetComponent<GameEngine> ();

		if (!gameEngine.LevelCompleted()) {
			GameObject soundManager = GameObject.Find("soundManager");
			SoundPlayer player = soundManager.GetComponent<SoundPlayer>();
			for (int i = 0, count = gameEngine.getPickupsCollected() + 1; i < count; i++) {
				player.PlayLimbSound();
				Thread.Sleep(100);
			}
			Application.LoadLevel("Game");
		}
	}
}
