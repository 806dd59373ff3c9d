/*
 * Builds the whole scene once in the constructor, hands its pieces to Manager, LanguagePack,
 * Missions and Tutorial through their public fields, and ends with one Frame so that every
 * script's Start has run before the first Show. Program then alternates between Run and Show. Run
 * turns a line into a lever move, a released key, a dialog answer or a camera script's handler,
 * and then plays a frame. Show reads the scene back as text. Game time moves only in fixed steps
 * of 1/30 s, so "wait 2" plays 60 frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Wazzapps;

/// <summary>
/// Does the engine's part for the game's scripts: builds the objects that the game's scene holds,
/// wires the scripts' public fields as the scene's inspector does, plays frames of game time and
/// turns typed lines into what the scene's controls do.
/// </summary>
public class Game {
	/// <summary>
	/// This value sets the length of each frame and converts the seconds of Wait into frames; for
	/// example, Wait(1.5) plays 45 frames.
	/// </summary>
	public const int FramesPerSecond = 30;

	/// <summary>
	/// These are kept as fields so that Show can report which panels are up and Ahead can search
	/// gameScreen; the scripts receive the same objects through the assignments at the end of the
	/// constructor.
	/// </summary>
	public readonly GameObject camera, gameScreen, mainMenu, chooseMenu, gameMenu, tutorialMenu, achieveMenu,
		missionComplete, nextMission, shareMenu, mirror, strip;
	public readonly Manager manager;
	public bool quit;
	/// <summary>
	/// Holds the scripts whose Start has been sent, so each one gets Start once: in the first frame
	/// in which it is found on an active object while enabled.
	/// </summary>
	readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

	public Game() {
		SceneManager.NewScene();
		Screen.SetResolution(1280, 720, false);
		// A fixed delta makes each Frame exactly 1/30 s of game time, which is the clock that
		// WaitForSeconds coroutines and the header of Show count on.
		Time.deltaTime = 1f / FramesPerSecond;
		// Setting quit stops the loop of Wait and the read loop of Program.
		Application.quitting += () => quit = true;

		camera = Add(null, "Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		// beep, run, start, stop, closed, opened, cheer, beep2, closed2, opened2, run2
		for (int i = 0; i < 11; i++) camera.AddComponent<AudioSource>();
		// The scripts sit on the camera, so Run's handler search finds their public methods.
		// AddComponent runs their Awake here, before the fields below are wired, while Start in
		// the first Frame sees the wired fields.
		manager = camera.AddComponent<Manager>();
		LanguagePack language = camera.AddComponent<LanguagePack>();
		Missions missions = camera.AddComponent<Missions>();
		Tutorial tutorial = camera.AddComponent<Tutorial>();
		camera.AddComponent<Admob>();
		camera.AddComponent<OpenTrain>();
		Add(camera, "crowd_train").transform.localPosition = new Vector3(0, -1, 8);
		// An empty clip named DisplayAnim exists only so that its time, advanced by Frame, can be
		// read back by Show as the map value.
		Add(camera, "point", typeof(Animation)).GetComponent<Animation>().AddClip(new AnimationClip(), "DisplayAnim");
		Add(camera, "train1").SetActive(false);
		Add(camera, "train2").SetActive(false);

		// The tunnel: start markers, the start platform's crowd and name board, the headlights.
		gameScreen = Add(null, "gameScreen");
		Add(gameScreen, "crowd1").transform.position = new Vector3(-8, -1, 10);
		GameObject stationName = Add(gameScreen, "station_name", typeof(MeshRenderer));
		stationName.transform.position = new Vector3(3, 4.2f, 12);
		Add(gameScreen, "Light").SetActive(false);
		GameObject railsStart = Add(gameScreen, "railsStart");
		railsStart.transform.position = new Vector3(0, -2, 0);
		GameObject archStart = Add(gameScreen, "archStart");
		GameObject trafficLightStart = TrafficLight(gameScreen, "traffic_lightStart");
		trafficLightStart.transform.position = new Vector3(-2.8f, -0.76f, 20);
		GameObject pipesLeft = Add(gameScreen, "pipeline_start_left");
		pipesLeft.transform.position = new Vector3(-3, 1, 0);
		GameObject pipesRight = Add(gameScreen, "pipeline_start_right");
		pipesRight.transform.position = new Vector3(9, 1, 0);
		GameObject lightStart = Add(gameScreen, "light_start");
		lightStart.transform.position = new Vector3(3, 5, 0);
		// A wall strip whose sprite box is long along Z: one 100 px (1 unit) sprite turned 90°.
		strip = Add(gameScreen, "strip", typeof(SpriteRenderer));
		strip.transform.position = new Vector3(-3, 0, 0);
		strip.transform.rotation = Quaternion.Euler(0, 90, 0);
		strip.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
		strip.AddComponent<RepeatImage>();

		// What Manager spawns, kept out of view: track pieces 30 units long, and stations that
		// stay off until spawned.
		GameObject prefabs = Add(null, "Prefabs");
		GameObject rails = Add(prefabs, "rails", typeof(MeshFilter));
		rails.GetComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(4, 0.5f, 30)) };
		GameObject arch = Add(prefabs, "arch");
		Add(arch, "Circle", typeof(MeshFilter)).GetComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(12, 12, 30)) };
		// Each station starts off and carries its own crowd child; the list order is station1 to
		// station11.
		manager.objectStations = Prefabs(prefabs, "station", 11);
		foreach (GameObject station in manager.objectStations) {
			station.SetActive(false);
			Add(station, "crowd").transform.localPosition = new Vector3(-6, -37.5f, 0);
		}
		// The abandoned station of mission 8, the one whose name board is StationName_11.
		manager.objectStations[4].tag = "Station15";
		manager.objectDoors = Prefabs(prefabs, "door", 5);
		manager.objectFlap = Prefabs(prefabs, "flap", 5);
		manager.objectGrid = Prefabs(prefabs, "grid", 4);
		manager.objectPipes = Prefabs(prefabs, "pipes", 11);
		manager.objectLight = Prefabs(prefabs, "light", 11);
		manager.objectHalfArch = Prefabs(prefabs, "half_arch", 11);
		// The prefab light starts red, the same as the start light built by TrafficLight.
		manager.traffic_light = TrafficLight(prefabs, "traffic_light");
		manager.stop_sign = Add(prefabs, "stop_sign");
		manager.station_name = stationName;
		manager.rails = rails;
		manager.arch = arch;
		manager.railsStart = railsStart;
		manager.archStart = archStart;
		manager.traffic_lightStart = trafficLightStart;
		manager.pipeline_start_left = pipesLeft;
		manager.pipeline_start_right = pipesRight;
		manager.light_start = lightStart;

		GameObject canvas = Add(null, "Canvas");
		mainMenu = Add(canvas, "mainMenu");
		Images(mainMenu, "start", "more", "achieve", "logo");
		GameObject adv = Add(mainMenu, "adv");
		adv.SetActive(false);
		Add(adv, "adv_text", typeof(Text));
		manager.advText = Add(adv, "advText", typeof(Text)).GetComponent<Text>();
		manager.advImg = Add(adv, "advImg", typeof(Image)).GetComponent<Image>();

		chooseMenu = Add(canvas, "chooseMenu");
		Images(chooseMenu, "logo", "choose1", "choose2");

		gameMenu = Add(canvas, "gameMenu");
		GameObject display = Add(gameMenu, "display", typeof(Image));
		Images(display, "ic_passtravel");
		Add(display, "countpasstravel", typeof(Text), typeof(SmoothCounter));
		Images(display, "ic_passtrain");
		Add(display, "countpasstrain", typeof(Text), typeof(SmoothCounter));
		Images(display, "ic_km");
		Add(display, "countkm", typeof(Text));
		// Both cabs get the same layout, and cab 2's object names carry a "2": for cab 2, this
		// gives "red2", "speed_slider2" and "stop_button2", while the cab and ticker use the
		// number itself ("cabin2", "mission2").
		for (int cab = 1; cab <= 2; cab++) {
			string n = cab == 1 ? "" : "2";
			GameObject cabin = Add(gameMenu, "cabin" + cab);
			Add(cabin, "time" + n, typeof(Text));
			Images(cabin, "red" + n, "green" + n, "doors" + n, "beep" + n, "lighton" + n);
			// The green lamp starts hidden, so each cab opens with only red lit.
			SFun.getChildGameObject(cabin, "green" + n).SetActive(false);
			Slider lever = Add(cabin, "speed_slider" + n, typeof(Slider)).GetComponent<Slider>();
			// The lever runs from 0 to 150, the range that Run's "slider" line writes into.
			lever.maxValue = 150;
			GameObject speedArrow = Add(cabin, "speed_arrow" + n), tahoArrow = Add(cabin, "taho_arrow" + n);
			Add(cabin, "stop_button" + n, typeof(Image), typeof(Button));
			// Only cab 1's lever and arrows go to the unsuffixed Manager fields; Lever picks
			// between the two levers by Manager.choose.
			if (cab == 1) {
				manager.speedSlider = lever;
				manager.speedArrow = speedArrow;
				manager.tahoArrow = tahoArrow;
				Images(cabin, "display_cabin", "display_cabin_light", "display_cabin_yes_light");
			} else {
				manager.speedSlider2 = lever;
				manager.speedArrow2 = speedArrow;
				manager.tahoArrow2 = tahoArrow;
				Images(cabin, "display_cabin_light2", "display_cabin_yes_light2", "display_cabin_passed_light2");
				SFun.getChildGameObject(cabin, "display_cabin_light2").SetActive(false);
			}
			GameObject ticker = Add(cabin, "mission" + cab);
			// The ticker is placed in screen pixels, at 30% of the width and 90% of the height.
			ticker.transform.position = new Vector3(Screen.width * 0.3f, Screen.height * 0.9f, 0);
			// ScrollingText's Awake runs inside Add, before parenting, so the start position it
			// records is the zero local offset under the ticker.
			Add(ticker, "mission_text" + cab, typeof(Text), typeof(ScrollingText));
		}

		tutorialMenu = Add(canvas, "tutorialMenu");
		// Builds tutor1 to tutor10, each with its text child.
		for (int i = 1; i <= 10; i++) Add(Add(tutorialMenu, "tutor" + i), "tutor" + i + "_text", typeof(Text));
		// Only hints 3 to 9 get cab-2 copies, named for example tutor7_cabin2 with
		// tutor7_text_cabin2.
		for (int i = 3; i <= 9; i++) Add(Add(tutorialMenu, "tutor" + i + "_cabin2"), "tutor" + i + "_text_cabin2", typeof(Text));

		achieveMenu = Add(canvas, "achieveMenu");
		Add(achieveMenu, "achieve", typeof(Text));
		// Listing RectTransform makes the object's transform itself a RectTransform, so
		// GetComponent<RectTransform> returns the transform that the anchors are set on.
		GameObject scroll = Add(achieveMenu, "scroll", typeof(RectTransform), typeof(ScrollRect));
		scroll.GetComponent<RectTransform>().anchorMin = new Vector2(0.1f, 0.1f);
		scroll.GetComponent<RectTransform>().anchorMax = new Vector2(0.9f, 0.9f);
		for (int i = 1; i <= 13; i++) {
			GameObject row = Add(scroll, "mission" + i, typeof(LayoutElement));
			Images(row, "mission" + i + "_lock", "mission" + i + "_done");
			Add(row, "mission" + i + "_text", typeof(Text));
		}

		missionComplete = Add(canvas, "missionComplete");
		Add(missionComplete, "missionnum", typeof(Text));
		missionComplete.SetActive(false);
		nextMission = Add(canvas, "nextMission");
		Add(nextMission, "missionnext", typeof(Text));
		Images(nextMission, "start");
		shareMenu = Add(canvas, "shareMenu");
		Add(shareMenu, "countpasstravel_share", typeof(Text));
		Add(shareMenu, "countkm_share", typeof(Text));
		shareMenu.SetActive(false);

		mirror = Add(null, "mirror", typeof(Camera));
		mirror.AddComponent<MirrorCamera>();
		manager.wazzapsAds = Add(null, "WazzappsAds", typeof(WazzappsAds)).GetComponent<WazzappsAds>();

		// Each chained assignment gives one and the same object to every script.
		manager.mainMenu = language.mainMenu = mainMenu;
		manager.chooseMenu = language.chooseMenu = chooseMenu;
		manager.gameMenu = language.gameMenu = missions.gameMenu = tutorial.gameMenu = gameMenu;
		manager.tutorialMenu = language.tutorialMenu = tutorial.tutorialMenu = tutorialMenu;
		manager.achieveMenu = language.achieveMenu = missions.achieveMenu = achieveMenu;
		manager.missionComplete = missions.missionComplete = missionComplete;
		manager.gameScreen = language.gameScreen = gameScreen;
		manager.shareMenu = shareMenu;
		language.nextMission = missions.missionNext = nextMission;

		// Runs Start and the first Update of every script, so the first Show reflects the menus as
		// the scripts set them up.
		Frame();
	}

	static GameObject Add(GameObject parent, string name, params Type[] components) {
		GameObject gameObject = new GameObject(name, components);
		// With worldPositionStays false, the new object keeps its zero local position and sits at
		// its parent's origin. Components, and their Awake, were already added by the constructor
		// before this parenting.
		if (parent != null) gameObject.transform.SetParent(parent.transform, false);
		return gameObject;
	}

	static void Images(GameObject parent, params string[] names) {
		foreach (string name in names) Add(parent, name, typeof(Image));
	}

	static List<GameObject> Prefabs(GameObject parent, string name, int count) {
		// Numbering starts at 1, so ("door", 5) gives door1 to door5, and list index i holds name
		// i+1; for example, objectStations[4] is station5.
		return Enumerable.Range(1, count).Select(i => Add(parent, name + i)).ToList();
	}

	static GameObject TrafficLight(GameObject parent, string name) {
		GameObject trafficLight = Add(parent, name);
		Add(trafficLight, "red_light");
		// Only red_light is on; Show reports the signal colour from green_light's own active flag.
		Add(trafficLight, "green_light").SetActive(false);
		return trafficLight;
	}

	/// <summary>
	/// A choose of 1 selects cab 1's lever, and any other value selects cab 2's, including any
	/// value before a cab is chosen.
	/// </summary>
	Slider Lever { get { return manager.choose == 1 ? manager.speedSlider : manager.speedSlider2; } }

	/// <summary>One frame: Start where due, Update, coroutines, animations, the cameras' render
	/// callbacks, then the coroutines waiting for the end of the frame.</summary>
	public void Frame() {
		// Counting the frame first gives coroutines started during this frame's Start or Update a
		// startFrame equal to it, so RunCoroutines(false) holds them until the next frame.
		Time.frameCount++;
		Time.timeAsDouble += Time.deltaTime;
		// This is a snapshot: scripts created during this frame's Start or Update are not seen
		// until the next frame.
		MonoBehaviour[] behaviours = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
		foreach (MonoBehaviour b in behaviours) if (b.enabled && started.Add(b)) MonoBehaviour.Send(b, "Start");
		// Enabled and active are checked again because a Start, or an earlier Update, may have
		// switched things off within this frame.
		foreach (MonoBehaviour b in behaviours) if (b.enabled && b.gameObject.activeInHierarchy) MonoBehaviour.Send(b, "Update");
		MonoBehaviour.RunCoroutines(false);
		foreach (Animation animation in UnityEngine.Object.FindObjectsOfType<Animation>())
			if (animation.isPlaying) foreach (AnimationState state in animation) state.time += state.speed * Time.deltaTime;
		foreach (Camera view in UnityEngine.Object.FindObjectsOfType<Camera>())
			foreach (string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
				foreach (MonoBehaviour b in view.GetComponents<MonoBehaviour>()) MonoBehaviour.Send(b, message);
		MonoBehaviour.RunCoroutines(true);
		// A key line therefore counts as released for exactly the one frame that follows it.
		Input.keysReleased.Clear();
	}

	public void Wait(float seconds) {
		// The bound is rounded and each frame checks quit. For example, Wait(0.01) plays 0 frames,
		// and a quit during a frame ends the wait early.
		for (int i = 0; i < Math.Round(seconds * FramesPerSecond) && !quit; i++) Frame();
	}

	/// <summary>Does what one typed line says, then plays a frame (or, for "wait S", S seconds of
	/// frames).</summary>
	public void Run(string line) {
		// Repeated spaces are dropped, so "wait  2" still has "2" as words[1].
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A blank line does nothing at all, not even a frame.
		if (words.Length == 0) return;
		if (words[0] == "wait") {
			// A missing or unparsable number throws before any frame is played, and Program prints
			// the message.
			Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
			return;
		}
		if (words[0] == "slider") {
			Lever.value = float.Parse(words[1], CultureInfo.InvariantCulture);
			// moveSlider is called directly, as the slider's change event would call it once the
			// value is set.
			manager.moveSlider();
		} else if (words[0] == "key") {
			Input.keysReleased.Add(Enum.Parse<KeyCode>(words[1]));
		} else if (words[0] == "ok" || words[0] == "cancel") {
			// Runs the callback of the latest dialog once; an answer with no dialog pending does
			// nothing.
			PlatformDialog.Answer(words[0] == "ok");
		} else {
			// A scene button's OnClick: the public handler of that name on the camera's scripts.
			MonoBehaviour handler = camera.GetComponents<MonoBehaviour>().FirstOrDefault(b => b.GetType().GetMethod(words[0],
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null);
			if (handler == null) {
				Console.WriteLine("[host] no handler " + words[0]);
				return;
			}
			// This goes through Send, so an exception in the handler is logged and the frame still
			// plays.
			MonoBehaviour.Send(handler, words[0]);
		}
		// Every command other than wait and an unknown handler ends with one frame.
		Frame();
	}

	/// <summary>The nearest spawned station, or traffic light, ahead of the cab; null if none.</summary>
	public Transform Ahead(bool station) {
		float z = camera.transform.position.z;
		// Searches only the direct children of gameScreen at or beyond the cab's z. Stations are
		// matched by a prefab name plus "(Clone)", and lights by the "traffic_light" prefix, which
		// also matches traffic_lightStart.
		return gameScreen.transform.Cast<Transform>().Where(t => t.position.z >= z && (station
			? manager.objectStations.Any(s => s.name + "(Clone)" == t.name) : t.name.StartsWith("traffic_light")))
			.OrderBy(t => t.position.z).FirstOrDefault();
	}

	/// <summary>
	/// These lamps are looked up under gameMenu and count only when active in the hierarchy, so a
	/// lamp in a hidden cab is not listed.
	/// </summary>
	static readonly string[] lamps = { "red", "green", "red2", "green2", "display_cabin_light", "display_cabin_yes_light",
		"display_cabin_light2", "display_cabin_yes_light2", "display_cabin_passed_light2" };

	/// <summary>The screen as text: the panels up, every Text shown, the lamps and the hint lit,
	/// the signal ahead, and the lever, speed and distance of the cab.</summary>
	public string Show() {
		StringBuilder screen = new StringBuilder();
		GameObject[] panels = { mainMenu, chooseMenu, achieveMenu, shareMenu, missionComplete, nextMission, tutorialMenu };
		// Cab 1 is checked first; an empty string means that no cab is up.
		string cab = SFun.getChildGameObject(gameMenu, "cabin1").activeSelf ? "cab1" : SFun.getChildGameObject(gameMenu, "cabin2").activeSelf ? "cab2" : "";
		// The header reads, for example, "== 2.0 s: mainMenu" while the main menu is up and no cab
		// is shown.
		screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "== {0:F1} s: {1} {2}", Time.timeAsDouble,
			string.Join(" ", panels.Where(p => p.activeSelf).Select(p => p.name)), cab));
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			if (text.text != "") screen.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
		List<string> lit = lamps.Where(l => SFun.getChildGameObject(gameMenu, l).activeInHierarchy).ToList();
		if (SFun.getChildGameObject(gameScreen, "Light").activeSelf) lit.Add("headlights");
		if (lit.Count > 0) screen.AppendLine("  lamps: " + string.Join(" ", lit));
		foreach (Transform hint in tutorialMenu.transform)
			if (hint.gameObject.activeInHierarchy) screen.AppendLine("  hint: " + hint.name + " at " + hint.position);
		// Without a cab on screen, the driving line is left out.
		if (cab == "") return screen.ToString();

		float z = camera.transform.position.z;
		Transform signal = Ahead(false), station = Ahead(true);
		screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "  lever {0:F0}  speed {1:F1}  z {2:F1}  map {3:F3}{4}{5}",
			Lever.value, manager.speedCamera, z, SFun.getChildGameObject(camera, "point").GetComponent<Animation>()["DisplayAnim"].time,
			signal == null ? "" : "  signal " + (SFun.getChildGameObject(signal.gameObject, "green_light").activeSelf ? "green" : "red") + " in " + (int)(signal.position.z - z),
			station == null ? "" : "  station in " + (int)(station.position.z - z)));
		return screen.ToString();
	}
}
