using UnityEngine;

public class EndScreenScript : MonoBehaviour {

    public Texture winGrotesqueBackground;
    public Texture winHumanBackground;
    public Texture looseBackground;

	/// <summary>
	/// Strict comparisons: 20 itself and 26 itself both fall through to the loss screen.
	/// </summary>
	private static int HUMAN_MAX = 20;		// Values below 20 => human win!
	private static int MONSTER_MIN = 26;	// Values above 26 => monster win!

	private SoundPlayer soundPlayer;
	private GameObject background;

	// Use this for initialization
	private void Start () {

		GameObject scrObj = GameObject.Find ("soundManager");
		this.soundPlayer = scrObj.GetComponent<SoundPlayer> ();

		// Needs objects named "soundManager" and "backgroundEnd" in the end scene, or the calls
		// below throw.
		this.background = GameObject.Find ("backgroundEnd");

		// Retrieve game result from static storage and set visuals
		int grotesqueness = PlayerPrefs.GetInt ("grotesqueness");
		// The key defaults to 0 when never set, which reads as a human win.
		if (grotesqueness < HUMAN_MAX) {
			showWinHuman();
		} else if (grotesqueness > MONSTER_MIN) {
			showWinGrotesque();
		} else {
			showLoose();
		}
	}
	
	// Update is called once per frame
	private void Update () {
	}

	public void showWinGrotesque() {
		this.soundPlayer.PlayWinGrotesque ();
        this.background.renderer.material.mainTexture = this.winGrotesqueBackground;
	}

	public void showWinHuman() {
		this.soundPlayer.PlayWinHuman ();
        this.background.renderer.material.mainTexture = this.winHumanBackground;
    }

	public void showLoose() {
		this.soundPlayer.PlayLoose ();
        this.background.renderer.material.mainTexture = this.looseBackground;
    }
}
