/*
 * On trigger entry while the level is incomplete, moves itself onto the hero's next body pivot,
 * parents itself there so it follows the hero, and destroys its sphere collider. It always reports
 * its grotesqueness to GameEngine, which ignores the report after completion, and plays the pickup
 * sound.
 */
using UnityEngine;

public class PickupScript : MonoBehaviour {

    /// <summary>
    /// Added to GameEngine's total; five pickups at the default 6 give 30.
    /// </summary>
    public int grotesqueness = 6;
    public GameObject particlePrefab;

	void Awake () {
	}

    private void OnTriggerEnter(Collider other)
    {
		GameObject scrObj = GameObject.Find("gameEngine");
		GameEngine gameEngine = scrObj.GetComponent<GameEngine>();

		GameObject heroObj = GameObject.Find("Hero");
        GameObject attachPoint;

		if (!gameEngine.LevelCompleted()) {
			attachPoint = heroObj.GetComponent<HeroController>().getNextPivotPoint();

			// Destroy sphiere collider
			Destroy(this.GetComponent<SphereCollider>());

			// Position the pickup
			this.transform.position = attachPoint.transform.position;
			this.transform.rotation = heroObj.transform.rotation;
			// Parenting after positioning keeps the pickup at the pivot as the hero moves and
			// rotates.
			this.transform.parent = attachPoint.transform;
		}

        gameEngine.AddPickupCollected(this.grotesqueness);

		GameObject soundObj = GameObject.Find("soundManager");
		SoundPlayer soundPlayer = soundObj.GetComponent<SoundPlayer>();
        soundPlayer.PlayPickupSound();

        if (this.particlePrefab != null)
        {
        }
    }

}
