// The host's part: builds the three levels the scripts load, reads typed commands and steps frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	private const string Commands = "commands: wait S | mouse D | scroll D | click X Y | touch X Y | tilt X Y | escape";

	public static void Main(string[] args)
	{
		// The platform name is parsed ignoring case, and an unknown name makes Enum.Parse throw
		// before any level loads.
		int at = Array.IndexOf(args, "--platform");
		if (at >= 0 && at + 1 < args.Length)
			Application.platform = Enum.Parse<RuntimePlatform>(args[at + 1], true);
		Start();
		string line;
		// Reading stops when Application.Quit sets Engine.quit or when standard input ends and
		// ReadLine gives null.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Command(line);
	}

	public static void Start()
	{
		Engine.levels["intro"] = Intro;
		Engine.levels["game"] = Game;
		Engine.levels["endscene"] = EndScene;
		// LoadLevel only records the name, so this one frame builds the intro and starts its
		// behaviours before the first command.
		Application.LoadLevel("intro");
		Engine.Run(1);
	}

	public static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
		// The key is the word plus its count of numbers, e.g. "click 400 300" gives "click 2"; an
		// empty line, any unparsed number or a wrong count falls to the usage text.
		string name = words.Length > 0 && !n.Any(float.IsNaN) ? words[0] + " " + n.Length : "";
		switch (name) {
			// Steps round(S / 0.02) frames, e.g. 0.3 gives 15, prints the status and returns
			// before the extra frame below.
			case "wait 1": Engine.Run((int)Math.Round(n[0] / Engine.frameTime)); Status(); return;
			// Runs no frame; Input.Clear leaves the acceleration alone, so the tilt holds until
			// the next tilt.
			case "tilt 2": Input.acceleration = new Vector3(n[0], n[1], 0); return;
			case "mouse 1": Input.axes["Mouse X"] = n[0]; break;
			case "scroll 1": Input.axes["Mouse ScrollWheel"] = n[0]; break;
			case "click 2": Input.mouseButtonDown = true; Input.mousePosition = new Vector3(n[0], n[1], 0); break;
			case "touch 2": Input.touches = new[] { new Touch { position = new Vector2(n[0], n[1]), phase = TouchPhase.Began } }; break;
			case "escape 0": Input.keysDown.Add(KeyCode.Escape); break;
			default: Console.WriteLine(Commands); return;
		}
		// Each one-frame input above is seen by this frame's behaviours and cleared by Input.Clear
		// at its end.
		Engine.Run(1);
	}

	private static void Status()
	{
		GameObject hero = GameObject.Find("Hero");
		Transform camera = Camera.main.transform;
		Console.WriteLine("level " + Engine.level + (hero == null ? "" : " | hero " + hero.transform.position + " velocity " + hero.GetComponent<Rigidbody>().velocity)
			+ " | gravity " + Physics.gravity + " | camera " + camera.position + " z " + camera.rotation.eulerAngles.z.ToString("F2", CultureInfo.InvariantCulture));
	}

	private static void Intro()
	{
		// orthographicSize 27 shows 54 units high and 54 × 800 / 600 = 72 wide, so this 72 by 54
		// background fills the unturned view.
		MainCamera();
		GameObject background = Box("background", 0, 0, 0, 72, 54, 1);
		background.AddComponent<Renderer>().material.mainTexture = new Texture("intro");
		ClickableButtonNextLevel next = background.AddComponent<ClickableButtonNextLevel>();
		next.background1 = new Texture("background1");
		next.background2 = new Texture("background2");
	}

	private static void Game()
	{
		MainCamera().AddComponent<Animation>();
		SoundManager();
		new GameObject("gameEngine").AddComponent<GameEngine>();

		// Radius 1 at y 1 rests the hero on the floor's top face at y 0; unlike the limbs, it is
		// solid.
		GameObject hero = Sphere("Hero", 0, 1, false);
		hero.AddComponent<Rigidbody>();
		hero.AddComponent<Animation>();
		hero.AddComponent<HeroController>();
		// Pivots are placed before parenting, and the parent setter keeps world position, so each
		// one stays at its offset from the hero, e.g. pivotHead at (0, 2.2, 0).
		string[] pivots = { "pivotHead", "pivotArmRight", "pivotLegRight", "pivotLegLeft", "pivotArmLeft" };
		float[,] offsets = { { 0, 1.2f }, { 1.1f, 0.4f }, { 0.5f, -1.1f }, { -0.5f, -1.1f }, { -1.1f, 0.4f } };
		for (int i = 0; i < pivots.Length; i++)
			Place(new GameObject(pivots[i]), offsets[i, 0], 1 + offsets[i, 1], 0).transform.parent = hero.transform;

		// A closed room: floor and ceiling on layer 8, walls on layer 9.
		Box("floor", 0, -5, 0, 100, 10, 10).layer = 8;
		Box("ceiling", 0, 35, 0, 100, 10, 10).layer = 8;
		Box("wallLeft", -45, 15, 0, 10, 60, 10).layer = 9;
		Box("wallRight", 45, 15, 0, 10, 60, 10).layer = 9;
		// Five trigger limbs sit on each side at x ±6 to ±30; the five right ones carry 6 each, 30
		// in all.
		for (int x = 6; x <= 30; x += 6) {
			Sphere("limb " + -x, -x, 1, true).AddComponent<PickupScript>().grotesqueness = 2;
			Sphere("limb " + x, x, 1, true).AddComponent<PickupScript>().grotesqueness = 6;
		}
		// The spike trigger spans y 28 to 30, just under the ceiling, across the room's whole
		// inner width of x −40 to 40.
		GameObject spikes = Box("spikes", 0, 29, 0, 80, 2, 10);
		spikes.GetComponent<BoxCollider>().isTrigger = true;
		spikes.AddComponent<DeathCollision>();
	}

	private static void EndScene()
	{
		MainCamera();
		SoundManager();
		GameObject background = new GameObject("backgroundEnd");
		background.AddComponent<Renderer>();
		EndScreenScript end = background.AddComponent<EndScreenScript>();
		end.winGrotesqueBackground = new Texture("winGrotesque");
		end.winHumanBackground = new Texture("winHuman");
		end.looseBackground = new Texture("loose");
		// Spans y −23 to −17: screen row 80 maps to (80 / 600 × 2 − 1) × 27 ≈ −19.8 and hits it,
		// while the centre row maps to 0 and misses.
		Box("restartButton", 0, -20, -1, 20, 6, 1).AddComponent<ClickableButtonRestart>();
	}

	private static GameObject MainCamera()
	{
		GameObject camera = Place(new GameObject("Main Camera"), 0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = 27;
		camera.AddComponent<InputController>();
		return camera;
	}

	// Every clip field holds a clip named after it.
	private static void SoundManager()
	{
		GameObject sound = new GameObject("soundManager");
		sound.AddComponent<AudioSource>().clip = new AudioClip("music");
		SoundPlayer player = sound.AddComponent<SoundPlayer>();
		// Only public fields typed AudioClip are filled, so the PickupSounds array is set
		// separately below.
		foreach (var field in typeof(SoundPlayer).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			field.SetValue(player, new AudioClip(field.Name));
		player.PickupSounds = new[] { new AudioClip("PickupSound1"), new AudioClip("PickupSound2"), new AudioClip("PickupSound3") };
	}

	private static GameObject Place(GameObject obj, float x, float y, float z)
	{
		obj.transform.position = new Vector3(x, y, z);
		return obj;
	}

	public static GameObject Box(string name, float x, float y, float z, float width, float height, float depth)
	{
		GameObject box = Place(new GameObject(name), x, y, z);
		box.AddComponent<BoxCollider>().size = new Vector3(width, height, depth);
		return box;
	}

	private static GameObject Sphere(string name, float x, float y, bool trigger)
	{
		GameObject sphere = Place(new GameObject(name), x, y, 0);
		SphereCollider collider = sphere.AddComponent<SphereCollider>();
		collider.radius = 1;
		collider.isTrigger = trigger;
		return sphere;
	}
}
