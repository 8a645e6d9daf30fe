/*
 * Counts pickups and sums their grotesqueness. When the fifth pickup arrives, it marks the level
 * complete, plays the main camera's animation, stores the sum in PlayerPrefs under "grotesqueness"
 * for the end scene, and three seconds later stops the music and loads "endscene". Once the level
 * is complete, further pickups and death collisions are ignored.
 */
using UnityEngine;

public class GameEngine : MonoBehaviour {

    private int pickupsCollected = 0;
    private int totalPickups = 5;
    private int totalGrotesqueness = 0;

    private bool isLevelCompleted = false;

    private HeroController heroController;
    private SoundPlayer soundPlayer;

    private int currentLevel;

    void Start()
    {
        GameObject scrObj = GameObject.Find("Hero");
        this.heroController = scrObj.GetComponent<HeroController>();

		GameObject soundObj = GameObject.Find ("soundManager");
		this.soundPlayer = soundObj.GetComponent<SoundPlayer> ();
		soundPlayer.PlayMusic ();
    }

	// Get count of collected pickups
	public int getPickupsCollected() {
		return this.pickupsCollected;
	}

	// Get level completion status
	public bool LevelCompleted() {
		return this.isLevelCompleted;
	}

	/// <summary>
	/// Call this function when pickup is collected
	/// </summary> 
	public void AddPickupCollected(int grotesqueness)
	{
		// Logs the count from before this pickup is added.
		Debug.Log ("pickups: " + this.pickupsCollected);
		if (!this.isLevelCompleted) {
			this.pickupsCollected++;
			this.totalGrotesqueness += grotesqueness;
			// With totalPickups at 5, the fifth call completes the level. The completed flag keeps
			// later calls from scheduling the scene change again.
			if (this.pickupsCollected >= this.totalPickups) {
				this.isLevelCompleted = true;
				this.GotoResultsScene ();
			}
		}
	}

	// Go to results scene
	private void GotoResultsScene() {
        Camera.main.animation.Play();
        PlayerPrefs.SetInt ("grotesqueness", this.totalGrotesqueness);
		// Invoke looks the method up by name, so renaming loadNewLevel breaks this delayed call.
		this.Invoke ("loadNewLevel", 3f);
	}

	// Load new level
	private void loadNewLevel() {
		this.soundPlayer.StopMusic ();
		Application.LoadLevel ("endscene");
	}
	
	private void FixedUpdate()
	{
	}

	// Game result
	public int getGrotesqueness() {
		return this.totalGrotesqueness;
	}
	
	public void Death()
	{
		if (!this.heroController.IsDeath())
		{
			this.heroController.SetIsDeath();
		}
	}
	
}
