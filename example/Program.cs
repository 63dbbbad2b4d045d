// The host's part of the game, and its start: the scenes "MainMenu" and "Game" as object trees, the
// prefabs and sounds that Resources.Load asks for (blank art), each button wired to its screen's
// onClick or onPress, and a loop that plays the game on typed lines (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// Guards register so resources and levels are added only once, even when start runs again after an
/// earlier quit.
/// </summary>
public static class Host
{
	private static bool registered;
	/// <summary>
	/// One texture per colour slot, named Decal0 upward; every car model's ChangeTexture shares
	/// this array, and the menu's decal buttons take their names from it.
	/// </summary>
	private static Texture[] decals = Enumerable.Range(0, Global.TOTAL_COLOR).Select(i => new Texture { name = "Decal" + i }).ToArray();

	public static void Main()
	{
		// Builds the main menu, then hands each input line to exec and prints its reply until the
		// game quits or input runs out.
		start();
		string line;
		while (!Engine.quit && null != (line = Console.ReadLine()))
		{
			Console.Write(exec(line));
		}
		// When input ends without a quit command, the game is still shut down through
		// Application.Quit.
		if (!Engine.quit) Application.Quit();
	}

	public static void start()
	{
		// Setting RANDOM_SEED makes the random sequence repeat from run to run; int.Parse throws
		// if the value is not an integer.
		string seed = Environment.GetEnvironmentVariable("RANDOM_SEED");
		if (null != seed) UnityEngine.Random.InitState(int.Parse(seed));
		if (!registered)
		{
			registered = true;
			register();
		}
		// Cleared so that the command loop in Main runs again after an earlier quit.
		Engine.quit = false;
		Engine.loadLevel("MainMenu");
		// One frame runs before any command is read.
		Engine.frame();
	}

	/// <summary>
	/// A null parent leaves the object at the scene root, which is where paths such as
	/// "/CarPlatform" and "/UI/Crash" are looked up.
	/// </summary>
	private static GameObject node(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	private static T add<T>(string name, Transform parent = null) where T : Component, new()
	{
		return node(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Each label is its own child object named after its string, which is the name that setLabel
	/// and look go by.
	/// </summary>
	private static void labels(Transform parent, params string[] names)
	{
		foreach (string n in names) add<UILabel>(n, parent);
	}

	/// <summary>
	/// Every named button gets the same handler, which tells them apart by
	/// UIEventTrigger.current.name. It returns the last button's transform so that callers can hang
	/// children off it or reach its parent, so at least one name is needed.
	/// </summary>
	private static Transform buttons(Transform parent, Action onClick, params string[] names)
	{
		UIEventTrigger b = null;
		foreach (string n in names) (b = add<UIEventTrigger>(n, parent)).onClick = onClick;
		return b.transform;
	}

	/// <summary>
	/// Held controls use onPress rather than onClick, so the hold and release commands drive them.
	/// </summary>
	private static void pressButtons(Transform parent, Action onPress, params string[] names)
	{
		foreach (string n in names) add<UIEventTrigger>(n, parent).onPress = onPress;
	}

	/// <summary>
	/// One material per name, in order: paint reads the first as the paint colour and the last as
	/// the decal.
	/// </summary>
	private static MeshRenderer renderer(GameObject go, params string[] materials)
	{
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.materials = materials.Select(m => new Material { name = m }).ToArray();
		return r;
	}

	/// <summary>
	/// The box is 1.2 high and centred at y 0.6, so its bottom sits at the car's origin; z shifts
	/// it along the car, x is its width and length runs along z.
	/// </summary>
	private static BoxCollider box(GameObject go, float z, float x, float length)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.center = new Vector3(0, 0.6f, z);
		b.size = new Vector3(x, 1.2f, length);
		return b;
	}

	/// <summary>A car body: first material the paint, last the decal, which ChangeTexture sets.</summary>
	private static GameObject carModel(string name, Transform parent)
	{
		GameObject car = node(name, parent);
		renderer(car, "Body", "Decal");
		car.AddComponent<ChangeTexture>().texture = decals;
		return car;
	}

	/// <summary>
	/// Four wheel children, each with its own renderer, handed to the car script together with the
	/// right axis to turn about.
	/// </summary>
	private static Transform[] wheels(Transform car)
	{
		return Enumerable.Range(0, 4).Select(i => renderer(node("Wheel" + i, car), "Wheel").transform).ToArray();
	}

	/// <summary>
	/// Builds PopupUI/Camera/Anchor and returns Anchor, under which each scene's popups are placed.
	/// </summary>
	private static Transform anchor()
	{
		return node("Anchor", node("Camera", node("PopupUI").transform).transform).transform;
	}

	private static void rateDlg(Transform anchor)
	{
		RateDlg rate = add<RateDlg>("RateDlg", anchor);
		buttons(rate.transform, rate.onClick, "Ok", "No");
	}

	private static void register()
	{
		// Distinct drops names that appear in more than one sound enum, so each sound path is
		// registered once.
		string[] sounds = Enum.GetNames(typeof(Global.MenuSound)).Concat(Enum.GetNames(typeof(Global.MenuMusic)))
			.Concat(Enum.GetNames(typeof(Global.GameSound))).Concat(Enum.GetNames(typeof(Global.GameMusic))).Distinct().ToArray();
		foreach (string s in sounds)
		{
			// Each clip is made on first load: 44100 samples at 44100 Hz on one channel, which is
			// one second long.
			Engine.addResource("Sound/" + s, () => AudioClip.Create(s, 44100, 1, 44100, false));
		}
		for (int i = 0; i < Global.TOTAL_CAR; i++)
		{
			// name is declared inside the loop body, so each factory keeps its own car name rather
			// than the last one.
			string name = Global.PLAYER_CAR_NAME + i;
			Engine.addResource(Global.CAR_PATH + name, () =>
			{
				GameObject car = carModel(name, null);
				PlayerCar p = car.AddComponent<PlayerCar>();
				p.wheels = wheels(car.transform);
				p.wheelRotateAxis = Global.Axis.Right;
				car.AddComponent<Rigidbody>();
				car.AddComponent<Animation>();
				// The player's box spans 4.2 along z, from -2.1 to 2.1 around the car's centre.
				box(car, 0, 1.8f, 4.2f);
				return car;
			});
		}
		for (int i = 0; i < Global.NPC_CAR_NAMES.Length; i++)
		{
			string name = Global.NPC_CAR_NAMES[i];
			// Mass rises down NPC_CAR_NAMES: the first car has mass 1 and the third has mass 3.
			float mass = 1 + i;
			Engine.addResource(Global.CAR_PATH + name, () =>
			{
				GameObject car = node(name);
				renderer(car, "Body");
				NpcCar npc = car.AddComponent<NpcCar>();
				npc.wheels = wheels(car.transform);
				npc.wheelRotateAxis = Global.Axis.Right;
				car.AddComponent<Rigidbody>().mass = mass;
				box(car, 0, 1.8f, 4);
				// The detect child has its own rigidbody and a box centred 3.2 ahead with length
				// 2.2, so it covers z 2.1 to 4.3, just past the body box, which ends at 2.
				GameObject detect = node(Global.NPC_DETECT, car.transform);
				detect.AddComponent<Rigidbody>();
				box(detect, 3.2f, 1.6f, 2.2f);
				return car;
			});
		}
		for (int s = 0; s < Global.SCENE_NAME.Length; s++)
		{
			// Section numbers start at 1, so a SCENE_MAX_NUM entry of 3 registers sections 1, 2
			// and 3 in a folder named after their scene.
			for (int k = 1; k <= Global.SCENE_MAX_NUM[s]; k++)
			{
				string name = Global.SCENE_NAME[s] + k;
				Engine.addResource(Global.SCENE_PATH + Global.SCENE_NAME[s] + "/" + name, () =>
				{
					GameObject road = node(name);
					road.AddComponent<Scene>().sceneLen = 100;
					renderer(node(Global.SCENE_LEFT_SIDE, road.transform), "Side");
					renderer(node(Global.SCENE_RIGHT_SIDE, road.transform), "Side");
					return road;
				});
			}
		}
		// These level names are the ones start loads and the ones look compares against.
		Engine.addLevel("MainMenu", mainMenuScene);
		Engine.addLevel("Game", gameScene);
	}

	/// <summary>
	/// The object names built here are the ones the menu scripts look up with Find and the ones
	/// that tap commands name.
	/// </summary>
	private static void mainMenuScene()
	{
		Transform ui = node("UI").transform;
		MainMenu menu = add<MainMenu>("MainMenu", ui);
		buttons(menu.transform, menu.onClick, "StartGame", "CareerBtn", "SettingBtn");
		ChangeImage title = add<ChangeImage>("Title", menu.transform);
		title.image1 = node("Image1", title.transform).transform;
		title.image2 = node("Image2", title.transform).transform;

		SelectCar select = add<SelectCar>("SelectCar", ui);
		Transform st = select.transform;
		buttons(st, select.onClick, "Back", "Prev", "Next", "Buy", "Start", "SpeedUp", "AccUp", "HandleUp", "BrakeUp", "OneWay", "TwoWay", "Time");
		// Colour, decal and scene buttons are named after their arrays, so SelectCar.onClick can
		// turn a name back into an index.
		buttons(st, select.onClick, Global.COLOR_NAME);
		buttons(st, select.onClick, decals.Select(d => d.name).ToArray());
		buttons(st, select.onClick, Global.SCENE_NAME);
		// These label names match SelectCar's setLabel calls.
		labels(st, "CoinNum", "CarName", "Price", "Speed", "Acc", "Handle", "Brake", "Life", "Color", "Decal", "SceneName", "Mode");
		ui.gameObject.AddComponent<MenuUI>();

		Transform platform = node("CarPlatform").transform;
		// One model per car, Car0 upward; SelectCar keeps only the shown one active.
		for (int i = 0; i < Global.TOTAL_CAR; i++) carModel("Car" + i, platform);

		Transform popups = anchor();
		LoginRewardDlg login = add<LoginRewardDlg>("LoginRewardDlg", popups);
		for (int d = 1; d <= Global.MAX_LOGIN_DAY; d++)
		{
			// buttons returns the GetBtn transform, so its parent is the Day node and GotIcon
			// becomes GetBtn's sibling; look reports each GotIcon under that day's name.
			node("GotIcon", buttons(node("Day" + d, login.transform).transform, login.onClick, "GetBtn").parent);
		}
		buttons(login.transform, login.onClick, "Close");
		CoinNotEnough coin = add<CoinNotEnough>("CoinNotEnough", popups);
		buttons(coin.transform, coin.onClick, "YesBtn", "NoBtn");
		rateDlg(popups);
		SettingDlg setting = add<SettingDlg>("SettingDlg", popups);
		foreach (string n in new string[] { "Sound", "Music", "Control", "Gas" })
		{
			// Each toggle gets a Label child, hung off the transform that buttons returns for that
			// single button.
			labels(buttons(setting.transform, setting.onClick, n), "Label");
		}
		buttons(setting.transform, setting.onClick, "Minus", "Plus", "Rate", "Close");
		labels(setting.transform, "Sensitivity");
		CareerDlg career = add<CareerDlg>("CareerDlg", popups);
		// One Goal label per CAREER_COIN entry, Goal0 upward, which CareerDlg.show fills.
		labels(career.transform, Enumerable.Range(0, Global.CAREER_COIN.Length).Select(i => "Goal" + i).ToArray());
		buttons(career.transform, career.onClick, "Close");
	}

	private static void gameScene()
	{
		Game game = add<Game>("Game");
		// One background material per scene, in SCENE_NAME order.
		game.bgMaterial = Global.SCENE_NAME.Select(n => new Material { name = n }).ToArray();
		GameObject body = node("Body", game.transform);
		body.AddComponent<Camera>();
		renderer(node("Bg", body.transform), "Bg");

		GameUI gameUi = add<GameUI>("UI");
		Transform ui = gameUi.transform;
		labels(node("Score", ui).transform, "Num");
		labels(ui, "SpeedNum", "DistanceNum");
		labels(node("HighSpeed", ui).transform, "Time");
		node("Crash", ui);
		Transform life = node("Life", ui).transform;
		// look counts the remaining lives by whether /UI/Life/Life0 and Life1 are found.
		node("Life0", life);
		node("Life1", life);
		node("Time", ui);
		// Acc and Brake exist under both Button and Gravity, and find without a parent returns the
		// first match, so a tap or hold should name the parent, as in Gravity/Acc.
		pressButtons(node("Button", ui).transform, gameUi.onPress, "Acc", "Brake", "Left", "Right");
		pressButtons(node("Gravity", ui).transform, gameUi.onPress, "Acc", "Brake");
		buttons(ui, gameUi.onClick, "PauseBtn", "ViewBtn");

		Transform popups = anchor();
		PauseDlg pause = add<PauseDlg>("PauseDlg", popups);
		buttons(pause.transform, pause.onClick, "Continue", "Restart", "Main");
		GameOverDlg over = add<GameOverDlg>("GameOverDlg", popups);
		foreach (string row in new string[] { "Score", "Distance", "HighSpeed" })
		{
			// Each result row holds its own ScoreNum and MoneyNum, which look tells apart by the
			// row name shown as their parent.
			labels(node(row, over.transform).transform, "ScoreNum", "MoneyNum");
		}
		labels(node("Total", over.transform).transform, "MoneyNum");
		buttons(over.transform, over.onClick, "MoreGame", "Share", "Continue");
		rateDlg(popups);
		add<Loading>("Loading", popups);
	}

	/// <summary>
	/// Matches the last part of the path against button names and, when there is more than one
	/// part, the first part against the button's parent name; any middle parts are ignored. For
	/// example, "Gravity/Acc" finds only the Acc under Gravity, and no match gives null.
	/// </summary>
	private static UIEventTrigger find(string path)
	{
		string[] parts = path.Split('/');
		return UnityEngine.Object.FindObjectsOfType<UIEventTrigger>().FirstOrDefault(b => b.name == parts[parts.Length - 1]
			&& (1 == parts.Length || b.transform.parent.name == parts[0]));
	}

	/// <summary>Runs one typed command and returns what it prints.</summary>
	public static string exec(string line)
	{
		// Splits into at most two parts, so the argument keeps its inner spaces; a blank line
		// prints nothing.
		string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (0 == words.Length) return "";
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "tap":
			case "hold":
				// said is read only after Engine.frame returns, so the not-found message appears
				// only if the callback has run by then.
				string said = "";
				Engine.frame(() =>
				{
					UIEventTrigger button = find(arg);
					if (null == button) said = "no active button " + arg + "\n";
					else if ("tap" == words[0]) button.OnClick();
					else button.OnPress(true);
				});
				return said;
			case "release":
				Engine.frame(Input.release);
				return "";
			case "key":
				// Enum.Parse takes a KeyCode name such as Escape and throws on an unknown one.
				Engine.frame(() => Input.press((KeyCode)Enum.Parse(typeof(KeyCode), arg)));
				return "";
			case "tilt":
				// Only x is set, and it stays in force for later frames. PlayerCar scales it by
				// sensitivity times 2, so tilt 1 at sensitivity 0.5 steers like a held button. The
				// invariant culture means a dot is always the decimal point.
				Input.acceleration = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0, 0);
				return "";
			case "wait":
				Engine.run(float.Parse(arg, CultureInfo.InvariantCulture));
				return "";
			case "reward":
				// The amount is passed to the ad listener, then a frame runs so the result is
				// processed before the next command.
				RiseSdkListener.onRewardAdFinished(int.Parse(arg));
				Engine.frame();
				return "";
			case "look":
				return look();
			case "quit":
				Application.Quit();
				return "";
		}
		// Any other first word gets the help text.
		return "commands: tap NAME | tap Parent/NAME | hold NAME | release | key Escape|Home | tilt X | wait SECONDS | reward N | look | quit\n";
	}

	private static string paint(MeshRenderer r)
	{
		// The paint must equal a COLOR_VALUE entry exactly; any other colour gives -1 and prints
		// "unpainted". A car with a single material reads that same material as its decal.
		int color = Array.IndexOf(Global.COLOR_VALUE, r.materials[0].color);
		Texture decal = r.materials[r.materials.Length - 1].mainTexture;
		return (color < 0 ? "unpainted" : Global.COLOR_NAME[color]) + " " + (null == decal ? "no decal" : decal.name);
	}

	/// <summary>What the screen shows: open screens and popups, buttons, labels, music and the cars.</summary>
	public static string look()
	{
		StringBuilder sb = new StringBuilder();
		BaseUI[] uis = UnityEngine.Object.FindObjectsOfType<BaseUI>();
		sb.AppendLine("scene: " + Engine.level);
		// Popups are told apart from screens by their BasePopupUI base class.
		sb.AppendLine("screens: " + string.Join(" ", uis.Where(u => !(u is BasePopupUI)).Select(u => u.name)));
		sb.AppendLine("popups: " + string.Join(" ", uis.Where(u => u is BasePopupUI).Select(u => u.name)));
		Transform[] got = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => "GotIcon" == t.name).ToArray();
		// The got line appears only when at least one GotIcon is found.
		if (got.Length > 0) sb.AppendLine("got: " + string.Join(" ", got.Select(t => t.parent.name)));
		// Buttons are printed as Parent/Name, the same form that tap and hold accept.
		sb.AppendLine("buttons: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<UIEventTrigger>().Select(b => b.transform.parent.name + "/" + b.name)));
		foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			sb.AppendLine("label " + l.transform.parent.name + "/" + l.name + ": " + l.text);
		}
		// AudioPlayer.instance creates the player if it does not exist yet, so look works even
		// before any sound has played.
		AudioSource music = AudioPlayer.instance.GetComponent<AudioSource>();
		sb.AppendLine("music: " + (null == music.clip ? "none" : music.clip.name) + (music.isPlaying ? " playing" : " stopped") + (music.mute ? " muted" : ""));
		GameObject platform = GameObject.Find("/CarPlatform");
		if (null != platform)
		{
			// Only direct children of the platform are listed, which are the car models.
			foreach (MeshRenderer r in UnityEngine.Object.FindObjectsOfType<MeshRenderer>().Where(r => r.transform.parent == platform.transform))
			{
				sb.AppendLine("platform: " + r.name + " " + paint(r));
			}
		}
		// Player, camera, traffic and road lines appear only in the Game level once a player car
		// exists.
		if ("Game" == Engine.level && null != PlayerCar.instance)
		{
			PlayerCar car = PlayerCar.instance;
			Vector3 pos = car.getTrans().position;
			Transform rig = Game.instance.getTrans();
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "player: {0} {1} x={2:F2} z={3:F1} speed={4:F1} lives={5}{6}{7}",
				car.name, paint(car.GetComponent<MeshRenderer>()), pos.x, pos.z, car.getMoveSpeed(),
				Enumerable.Range(0, 2).Count(i => GameObject.Find("/UI/Life/Life" + i) != null),
				car.flashState ? " flashing" : "", null != GameObject.Find("/UI/Crash") ? " crashed" : ""));
			// behind is the car's z minus the rig's z, which PlayerCar's updateCam sets to
			// camNormalZ, camSpeedZ or cam2Z.
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera: h={0:F1} behind={1:F1} field={2}",
				rig.position.y, pos.z - rig.position.z, Game.mainCam.fieldOfView));
			foreach (NpcCar npc in UnityEngine.Object.FindObjectsOfType<NpcCar>())
			{
				Vector3 p = npc.transform.position;
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "traffic: {0} lane={1} x={2:F2} z={3:F1}{4}", npc.name, npc.getRoadIdx(), p.x, p.z, npc.flashState ? " flashing" : ""));
			}
			foreach (Scene road in UnityEngine.Object.FindObjectsOfType<Scene>())
			{
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "road: {0} z={1:F0}", road.name, road.getTrans().position.z));
			}
		}
		return sb.ToString();
	}
}
