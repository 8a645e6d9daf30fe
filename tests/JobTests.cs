/*
 * Plays the example's levels through Program.Command, captures the console, and checks both the
 * printed lines and engine state such as Physics.gravity, body velocities, drag and transforms.
 * Start resets the platform, the accelerometer and the layer pairs 0–8 and 0–9, which live in
 * static fields that outlast a test, and then loads the intro; ToGame clicks on into the game.
 * Type runs commands in order: each input command costs one frame, and each wait costs round(S /
 * 0.02) frames. Parallel runs are off because every test shares the engine's statics and
 * Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of the game, played through the example's levels with typed commands,
// then the rules those jobs rest on.
public class JobTests
{
	private static string Output(Action play)
	{
		StringWriter screen = new StringWriter();
		Console.SetOut(screen);
		play();
		return screen.ToString();
	}

	private static string Type(params string[] commands)
	{
		return Output(() => { foreach (string command in commands) Program.Command(command); });
	}

	private static void Start(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		Application.platform = platform;
		// The accelerometer survives Input.Clear and the previous test, so it is set back upright.
		Input.acceleration = new Vector3(0, -1, 0);
		// A test that failed mid-jump leaves no platforms passable.
		Physics.IgnoreLayerCollision(0, 8, false);
		Physics.IgnoreLayerCollision(0, 9, false);
		Output(Program.Start);
	}

	// Clicks through the intro; the game has run its first frame.
	private static void ToGame(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		Start(platform);
		// The first two clicks swap the background textures and the third loads the game; the
		// one-frame wait then builds it, because LoadLevel waits for the next frame.
		Type("click 400 300", "click 400 300", "click 400 300", "wait 0.02");
	}

	private static GameObject Hero { get { return GameObject.Find("Hero"); } }

	private static Vector3 Gravity(string mouse)
	{
		Type("mouse " + mouse, "wait 0.02");
		return Physics.gravity;
	}

	[Fact]
	public void IntroScreensAdvanceOnClicksThatHitTheBackground()
	{
		Start();
		// Turned, the view's corner shows beyond the background.
		Assert.DoesNotContain("texture", Type("scroll 0.5", "click 5 5", "wait 0.02"));
		Assert.Contains("background: texture background1", Type("click 400 300"));
		Assert.Contains("background: texture background2", Type("click 400 300"));
		Assert.Contains("level: game", Type("click 400 300", "wait 0.02"));
	}

	[Fact]
	public void MouseTurnsCameraAndGravityAndScrollTurnsTheIntro()
	{
		Start();
		Type("scroll 0.5");
		// (π − 1) × 180 / π + 180 ≈ 302.7 degrees after one scroll of 0.5.
		Assert.Equal((Mathf.PI - 1) * 180 / Mathf.PI + 180, Camera.main.transform.rotation.eulerAngles.z, 2);
		ToGame();
		Assert.Equal(new Vector3(108.1f, 0, 0), Gravity("25"));
		// The game camera then reads (1 − π) × 180 / π + 180 ≈ 57.3 degrees.
		Assert.Equal((1 - Mathf.PI) * 180 / Mathf.PI + 180, Camera.main.transform.rotation.eulerAngles.z, 2);
	}

	[Fact]
	public void AngleQuadrantsPickGravityAndTheAngleWrapsAtPi()
	{
		ToGame();
		Assert.Equal(new Vector3(0, -108.1f, 0), Gravity("0"));
		Assert.Equal(new Vector3(108.1f, 0, 0), Gravity("25"));
		Assert.Equal(new Vector3(0, 108.1f, 0), Gravity("50"));
		Assert.Equal(new Vector3(-108.1f, 0, 0), Gravity("50"));
		// -pi + 7 wraps to 7 - 3 pi.
		Assert.Equal(new Vector3(0, -108.1f, 0), Gravity("50"));
		// 7 − 3π ≈ −2.42 rad, so the expected z angle is about 41.1 degrees, checked to one
		// decimal.
		Assert.Equal((7 - 3 * Mathf.PI) * 180 / Mathf.PI + 180, Camera.main.transform.rotation.eulerAngles.z, 1);
	}

	[Fact]
	public void PhonesTiltWithTheAccelerometerAndTapLikeAClick()
	{
		foreach (RuntimePlatform phone in new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer }) {
			Start(phone);
			Assert.Contains("background: texture background1", Type("touch 400 300"));
			Assert.Contains("level: game", Type("touch 400 300", "touch 400 300", "wait 0.02"));
			// tilt runs no frame; the wait's two frames let the game read the tilt.
			Type("tilt 1 0", "wait 0.04");
			Assert.Equal(new Vector3(108.1f, 0, 0), Physics.gravity);
		}
	}

	[Fact]
	public void BallRollsAlongTheTiltWithDragAndASpeedCap()
	{
		ToGame();
		Rigidbody body = Hero.GetComponent<Rigidbody>();
		Type("mouse 10", "wait 1");
		// wait 1 is 50 frames, and the expected speed is 10 × sin 0.4 ≈ 3.89.
		Assert.Equal(10 * Mathf.Sin(0.4f), body.velocity.x, 2);
		body.velocity = new Vector3(95, 0, 0);
		Type("wait 0.02");
		// At 95 the expected drag is 4.5 × (9025 − 4900) / (14400 − 4900) ≈ 1.95.
		Assert.Equal(4.5f * (95 * 95 - 70 * 70) / (120f * 120 - 70 * 70), body.drag, 2);
		body.velocity = new Vector3(200, 0, 0);
		Type("wait 0.02");
		Assert.True(body.velocity.magnitude <= 120);
		// Jumping, the push into the floor is dropped: only gravity slows the rise.
		body.velocity = Vector3.zero;
		Type("mouse -10", "wait 0.3", "click 400 300");
		float before = body.velocity.y;
		Type("wait 0.02");
		// One frame of gravity alone takes 108.1 × 0.02 ≈ 2.16 off the rise.
		Assert.Equal(before - 108.1f * 0.02f, body.velocity.y, 3);
		Type("wait 1");
	}

	[Fact]
	public void JumpPassesThroughPlatformsOfTheOtherLayerUntilLanding()
	{
		ToGame();
		// The platform spans x −5 to 5 and y 4 to 5 on layer 8, directly above the hero.
		Program.Box("platform", 0, 4.5f, 0, 10, 1, 10).layer = 8;
		Type("wait 0.3");
		string jump = Type("click 400 300");
		Assert.Contains("sound: Jump", jump);
		Assert.Contains("animation: Hero", jump);
		Assert.Equal(43, Hero.GetComponent<Rigidbody>().velocity.y, 3);
		Type("wait 1.5");
		// y 6 is the platform's top, 5, plus the hero's radius, 1: the hero passed up through the
		// platform and landed on it.
		Assert.Equal(6, Hero.transform.position.y, 2);
	}

	[Fact]
	public void JumpNeedsGroundAndTheDelayRunOut()
	{
		ToGame();
		Assert.DoesNotContain("Jump", Type("click 400 300"));
		Type("wait 0.3");
		Assert.Contains("sound: Jump", Type("click 400 300"));
		Assert.DoesNotContain("Jump", Type("wait 0.1", "click 400 300"));
		Type("wait 1");
		// A ledge under the far edge of the ball only, its corner just clear of it.
		Program.Box("ledge", 5.7f, 8.78f, 0, 10, 1, 10);
		Hero.transform.position = new Vector3(0, 10, 0);
		Assert.Contains("sound: Jump", Type("click 400 300"));
	}

	[Fact]
	public void CameraClosesPartOfTheGapToTheHeroEachStep()
	{
		ToGame();
		Vector3 before = Camera.main.transform.position;
		Type("wait 0.02");
		// Each frame the camera closes 3.5% of its vertical gap to the hero and keeps z at −10.
		Assert.Equal(before.y + 0.035f * (Hero.transform.position.y - before.y), Camera.main.transform.position.y, 4);
		Assert.Equal(-10, Camera.main.transform.position.z);
	}

	[Fact]
	public void LimbsStickToThePivotsInOrderAndMoveWithTheHero()
	{
		ToGame();
		string rolled = Type("mouse 10", "wait 3");
		Assert.Contains("pickups: 0", rolled);
		Assert.Contains("pickups: 1", rolled);
		Assert.Contains("sound: Pickup", rolled);
		Type("wait 0.2");
		foreach (var (limb, pivot, offset) in new[] { ("limb 6", "pivotHead", new Vector3(0, 1.2f, 0)), ("limb 12", "pivotArmRight", new Vector3(1.1f, 0.4f, 0)) }) {
			Transform limbAt = GameObject.Find(limb).transform;
			Assert.Same(GameObject.Find(pivot).transform, limbAt.parent);
			// Vector3 equality allows a distance under 1e-5, so positions are compared within
			// that.
			Assert.Equal(Hero.transform.position + offset, limbAt.position);
		}
	}

	// Rolls right until the fifth limb; returns what was printed.
	private static string CompleteTheLevel()
	{
		ToGame();
		string rolled = Type("mouse 18");
		// The loop makes at most 300 one-frame waits, 6 seconds, until the camera's animation line
		// appears.
		for (int i = 0; i < 300 && !rolled.Contains("animation: Main Camera"); i++)
			rolled += Type("wait 0.02");
		return rolled;
	}

	[Fact]
	public void FifthLimbSavesGrotesquenessAndLoadsTheEndSceneThreeSecondsLater()
	{
		Assert.Contains("pickups: 4", CompleteTheLevel());
		Assert.Equal(30, PlayerPrefs.GetInt("grotesqueness"));
		// 148 frames pass without the end scene, and it arrives in the next two, about 150 frames
		// or 3 seconds on.
		Assert.DoesNotContain("stop: music", Type("wait 2.96"));
		string end = Type("wait 0.04");
		Assert.Contains("stop: music", end);
		Assert.Contains("level: endscene", end);
		Assert.Contains("backgroundEnd: texture winGrotesque", end);
	}

	[Fact]
	public void AfterCompletionNeitherLimbsNorSpikesCount()
	{
		CompleteTheLevel();
		GameEngine engine = GameObject.Find("gameEngine").GetComponent<GameEngine>();
		string after = Output(() => { engine.AddPickupCollected(2); engine.AddPickupCollected(2); });
		Assert.Equal(2, Regex.Matches(after, "pickups: 5").Count);
		Assert.Equal(30, engine.getGrotesqueness());
		// Gravity up throws the hero into the spikes.
		string spiked = Type("mouse 60", "wait 1");
		// Above 27 the hero's top, at y + 1, is inside the spikes, which start at 28.
		Assert.True(Hero.transform.position.y > 27);
		Assert.DoesNotContain("BodyImpact", spiked);
		Assert.DoesNotContain("level:", spiked);
		Assert.Equal(30, PlayerPrefs.GetInt("grotesqueness"));
	}

	[Fact]
	public void SpikesPlayAnImpactPerLimbPlusOneAndReloadTheGame()
	{
		ToGame();
		Type("mouse 10", "wait 2");
		string died = Type("mouse 68.54", "wait 1");
		// One limb gathered in the first 2 seconds gives two impact sounds: one per limb plus one.
		Assert.Equal(2, Regex.Matches(died, "sound: BodyImpact[1-5]").Count);
		Assert.Contains("level: game", died);
		Assert.Equal(new Vector3(0, 1, 0), Hero.transform.position);
	}

	[Fact]
	public void EndScreenJudgesTheSavedGrotesqueness()
	{
		Start();
		// The cases sit on each side of the bounds 20 and 27: 19 gives winHuman, 20 and 26 give
		// loose, and 27 gives winGrotesque.
		foreach (var (saved, shown, sound) in new[] { (19, "winHuman", "WinHuman"), (20, "loose", "Loose"), (26, "loose", "Loose"), (27, "winGrotesque", "WinGrotesque") }) {
			PlayerPrefs.SetInt("grotesqueness", saved);
			Application.LoadLevel("endscene");
			string end = Type("wait 0.02");
			Assert.Contains("backgroundEnd: texture " + shown, end);
			Assert.Contains("sound: " + sound, end);
		}
	}

	[Fact]
	public void RestartButtonLoadsTheIntro()
	{
		Start();
		Application.LoadLevel("endscene");
		// The centre row maps to y 0, above the restart box's −23 to −17, so nothing loads.
		Assert.DoesNotContain("level: intro", Type("wait 0.02", "click 400 300", "wait 0.02"));
		Assert.Contains("level: intro", Type("click 400 80", "wait 0.02"));
	}

	[Fact]
	public void EscapeQuitsOnAndroidAndTheWindowsEditorOnly()
	{
		foreach (RuntimePlatform platform in Enum.GetValues<RuntimePlatform>()) {
			Start(platform);
			bool quits = platform == RuntimePlatform.Android || platform == RuntimePlatform.WindowsEditor;
			Assert.Equal(quits, Type("escape").Contains("quit"));
		}
	}

	[Fact]
	public void SoundManagerPlaysMusicShuffledPickupsImpactsAndOneShots()
	{
		ToGame();
		SoundPlayer player = GameObject.Find("soundManager").GetComponent<SoundPlayer>();
		Assert.Equal("stop: music\nplay: music\n", Output(() => { player.StopMusic(); player.PlayMusic(); }).Replace("\r", ""));
		string[] pickups = Output(() => { for (int i = 0; i < 15; i++) player.PlayNewPickupSound(); }).Split('\n', StringSplitOptions.RemoveEmptyEntries);
		for (int round = 0; round < 5; round++)
			Assert.Equal(new[] { "sound: PickupSound1", "sound: PickupSound2", "sound: PickupSound3" }, pickups.Skip(round * 3).Take(3).OrderBy(s => s));
		Assert.Matches("^sound: BodyImpact[1-5]$", Output(player.PlayLimbSound).Trim());
		Assert.Equal("sound: HeroDie", Output(player.PlayHeroDieSound).Trim());
		Assert.Equal("sound: PickupSoundLevelComplete", Output(player.PlayPickupSoundLevelComplete).Trim());
	}

	[Fact]
	public void DeadHeroNeitherSteersNorDragsNorCaps()
	{
		ToGame();
		Type("wait 0.3");
		GameObject.Find("gameEngine").GetComponent<GameEngine>().Death();
		Rigidbody body = Hero.GetComponent<Rigidbody>();
		body.velocity = new Vector3(150, 0, 0);
		Type("mouse 10", "wait 0.1");
		Assert.Equal(150, body.velocity.x, 3);
		Assert.Equal(0, body.drag);
	}

	[Fact]
	public void EditorDrawsGroundRaysGreenOnTheGroundAndRedInTheAir()
	{
		ToGame(RuntimePlatform.WindowsEditor);
		// OnDrawGizmos is sent once per Run call, not once per frame, so "wait 0.3" gives one pass
		// however many frames it steps.
		Assert.Equal(6, Regex.Matches(Type("wait 0.3"), @"gizmo RGBA\(0, 1, 0, 1\)").Count);
		Assert.Equal(6, Regex.Matches(Type("click 400 300", "wait 0.1"), @"gizmo RGBA\(1, 0, 0, 1\)").Count);
		Type("wait 1");
	}
}
