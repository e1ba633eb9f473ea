// The start: does the engine's part. It builds the objects and components that the game's scene
// holds, runs frames, and turns each typed command into the tap that a player makes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a tree of GameObjects that stands for the game's scene, wires the fields that the game's
/// scripts read, and maps each command to the call that a player's touch would make. A command
/// takes effect only while its target is active in the hierarchy.
/// </summary>
public class Scene
{
	const float Frame = 1f / 60f;
	public readonly AllPanel allPanel;
	public readonly GamePlayController game;
	public readonly Rates rates;
	readonly GameObject canvas;
	/// <summary>
	/// Keys are the words accepted after "link", each mapped to one LinkMoreGame method. An unknown
	/// word throws KeyNotFoundException, which Main prints.
	/// </summary>
	readonly Dictionary<string, Action> links;

	public static void Main()
	{
		var scene = new Scene();
		Console.WriteLine("commands: start, set N, level N, find N, find2 N, mag, video, close, next, replay, home, menu, back, rate, more, link mt|fd12|fd13|fd7, stars N, gorate, pinch D, wait S, look");
		// Reads until input ends. A command that throws is reported by its message, and the loop
		// goes on.
		for (string line; (line = Console.ReadLine()) != null;)
		{
			try { scene.Do(line); }
			catch (Exception e) { Console.WriteLine(e.Message); }
		}
	}

	/// <summary>Builds the scene with Home shown and Game hidden, then runs its first second.</summary>
	public Scene()
	{
		// This must come first. It empties the root list and the cached settings, so the scene
		// holds only the objects made below, and settings are read afresh from the file.
		Engine.NewScene();
		canvas = Make("Canvas", null);
		// The canvas stays inactive while it is filled, so no script under it gets Awake or
		// OnEnable before every field below is assigned.
		canvas.SetActive(false);
		allPanel = canvas.AddComponent<AllPanel>();
		var readJson = canvas.AddComponent<ReadJson>();
		allPanel.admobControl = canvas.AddComponent<AdmobControl>();
		var sound = allPanel.soundControl = canvas.AddComponent<SoundControl>();
		sound.sound = canvas.AddComponent<AudioSource>();
		sound.click = new AudioClip { name = "click" };
		sound.correct = new AudioClip { name = "correct" };
		sound.winSound = new AudioClip { name = "win" };
		sound.volume_click = sound.volume_correct = sound.volume_winSound = 1f;
		var more = canvas.AddComponent<LinkMoreGame>();
		links = new Dictionary<string, Action> { ["mt"] = more.Go_MT, ["fd12"] = more.GoFD12, ["fd13"] = more.GoFD13, ["fd7"] = more.GoFD7 };
		allPanel.stars = new Sprite { name = "star" };
		allPanel.bstars = new Sprite { name = "bstar" };

		allPanel.Home = Make("Home", canvas);
		allPanel.Main_BT = Make("Start", allPanel.Home);
		allPanel.All_Levels = Make("Levels", allPanel.Home);
		allPanel.scrollLevels = allPanel.All_Levels.AddComponent<ScrollRect>();
		// Three containers, Set1 to Set3, sit under Levels. The level command looks up its button
		// among their children.
		allPanel.transformLevels = new[] { 1, 2, 3 }.Select(i => Make("Set" + i, allPanel.All_Levels).transform).ToArray();
		allPanel.completionPanel = Make("CompletionPanel", allPanel.Home).GetComponent<RectTransform>();
		allPanel.completion = Add<Text>("Completion", allPanel.completionPanel.gameObject);
		allPanel.bottom = Make("Bottom", allPanel.Home).GetComponent<RectTransform>();
		allPanel.magPanel = Make("MagnifierPanel", canvas);

		var play = allPanel.Game = Make("Game", canvas);
		play.SetActive(false);
		game = allPanel.gameplaycontroller = readJson.gameplaycontroller = play.AddComponent<GamePlayController>();
		game.allPanel = allPanel;
		game.readjson = readJson;
		game.Bg = Add<Image>("Bg", play);
		// Index 0 is the thumbnail, and 1 and 2 are the two pictures. btn holds Picture1's five
		// Diff buttons and btn3 holds Picture2's, which find and find2 address by number.
		game._image = new[] { Add<RawImage>("Thumb", play), Add<RawImage>("Picture1", play), Add<RawImage>("Picture2", play) };
		game.btn = Differences(game._image[1].gameObject);
		game.btn3 = Differences(game._image[2].gameObject);
		game.gamePanel = Make("Bar", play);
		game.countTime = Add<Text>("Time", game.gamePanel);
		allPanel.counts = Add<Text>("Count", game.gamePanel);
		allPanel.score = Add<Text>("Score", game.gamePanel);
		allPanel.magTexts = new[] { Add<Text>("Magnifiers", allPanel.bottom.gameObject), Add<Text>("Magnifiers", game.gamePanel) };
		var intro = Add<Text>("StartText", play);
		intro.text = "Find 5 differences";
		game.startText = intro.gameObject;
		// The Animator's endEvent names the method called on this object's scripts when its
		// one-second clip ends, here EndAnitor on Win.
		var win = Animated<EndAnimator>("Win", play, "EndAnitor");
		win.anitor = win.GetComponent<Animator>();
		game.win = win.gameObject;
		game.stars = Stars(game.win);
		game.lose = Make("Lose", play);
		game.buttons = Make("Buttons", play);
		Add<Text>("Label", Make("Next", game.buttons));
		Make("Replay", game.buttons);
		Make("Home", game.buttons);
		game.nextLevel = Add<RawImage>("NextLevel", play);
		rates = game.rates = Animated<Rates>("Rate", play, null);
		rates.animtor = rates.GetComponent<Animator>();
		rates.stars = Enumerable.Range(1, 5).Select(i => Make("Star" + i, rates.gameObject)).ToArray();
		rates.go = Make("RateButton", rates.gameObject);
		rates.tks = Make("Thanks", rates.gameObject);
		game.bg3 = Make("Overlay", play);
		game.animWin = Animated<WinEvent>("WinAnimation", play, "WinEventAnim").gameObject;
		game.animWin.GetComponent<WinEvent>().gamePlayController = game;
		game.animLose = Animated<LoseEvent>("LoseAnimation", play, "LoseEventAnim").gameObject;
		game.animLose.GetComponent<LoseEvent>().gamePlayController = game;
		game.c = new[] { new Color(0.95f, 0.9f, 0.8f, 1f), new Color(0.8f, 0.9f, 0.95f, 1f) };

		// The prefab root is inactive, so the Effect and Level templates never run their scripts.
		// Copies made by Instantiate start unwoken and wake once their new place is active.
		var prefabs = Make("Prefabs", null);
		prefabs.SetActive(false);
		game.effect = Make("Effect", prefabs);
		var level = allPanel.levelpref = Make("Level", prefabs);
		var infos = level.AddComponent<LevelInfos>();
		infos._image = level.AddComponent<RawImage>();
		infos._text = Add<Text>("Label", level);
		infos.stars = Stars(level);

		var camera = game.mainCamera = Make("Main Camera", null).AddComponent<Camera>();
		camera.orthographic = true;
		camera.gameObject.AddComponent<Pinch>().allPanel = allPanel;

		// These are hidden before the canvas is shown, so only Home with its first level set
		// starts visible, and none of these objects' scripts wake yet.
		var hidden = new[] { allPanel.transformLevels[1].gameObject, allPanel.transformLevels[2].gameObject, allPanel.magPanel, game.startText,
			game.win, game.lose, game.buttons, game.nextLevel.gameObject, rates.gameObject, rates.tks, game.bg3, game.animWin, game.animLose };
		foreach (var obj in hidden.Concat(rates.stars))
			obj.SetActive(false);
		// Showing the canvas runs Awake and OnEnable for every active script under it, after all
		// wiring is done. The second of frames that follows gives them Start and Update.
		canvas.SetActive(true);
		Run(1f);
	}

	/// <summary>Carries out one typed command. Each tap is followed by a second of frames.</summary>
	public void Do(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A missing argument gives an empty string. A non-number leaves n at 0, so "set" or "find"
		// without a number reaches index -1 and throws.
		string arg = words.Length > 1 ? words[1] : "";
		int.TryParse(arg, out int n);
		// A blank line yields no words, so the command is null: nothing happens and no frames run.
		switch (words.FirstOrDefault())
		{
			case null: break;
			case "start": Tap(allPanel.Main_BT, allPanel.StartBT); break;
			case "set": Tap(allPanel.All_Levels, () => allPanel.ChosenLevels(n - 1)); break;
			case "level":
				// Searches all three sets by the object name "levelN", hidden sets included, and
				// Tap then refuses a button whose set is hidden. With no match, Tap gets null and
				// never calls the lambda.
				var button = allPanel.transformLevels.SelectMany(set => set.Cast<Transform>()).FirstOrDefault(t => t.gameObject.name == "level" + n);
				Tap(button?.gameObject, () => button.GetComponent<LevelInfos>().Click());
				break;
			case "find": Find(game.btn[n - 1]); break;
			case "find2": Find(game.btn3[n - 1]); break;
			case "mag": Tap(game.gamePanel, allPanel.UseMag); break;
			case "video": Tap(allPanel.magPanel, allPanel.ShowRewardedVideo); break;
			case "close": Tap(allPanel.magPanel, allPanel.HideMagnifierAds); break;
			case "next": Tap(game.buttons, allPanel.Nextplay); break;
			case "replay": Tap(game.buttons, allPanel.Replay); break;
			case "home": Tap(game.buttons, allPanel.MainButton); break;
			case "menu": Tap(game.gamePanel, allPanel.Main2); break;
			// Scripts see Escape only in the first frame that follows, since Engine.Step clears
			// the key after each frame.
			case "back": Tap(canvas, () => Input.keyDown = KeyCode.Escape); break;
			case "rate": Tap(allPanel.bottom.gameObject, allPanel.Rate); break;
			case "more": Tap(allPanel.bottom.gameObject, allPanel.MoreGame); break;
			// links[arg] is read before Tap checks the bottom bar, so an unknown key throws even
			// while that bar is hidden.
			case "link": Tap(allPanel.bottom.gameObject, links[arg]); break;
			case "stars": Tap(rates.gameObject, () => rates.ClickStars(n)); break;
			case "gorate": Tap(rates.go, rates.GoRate); break;
			case "pinch":
				// Two touches, 1000 apart before the frame and 1000 + D apart in it.
				Tap(canvas, () => Input.touches = new[] { new Touch(), new Touch { position = new Vector2(1000f + n, 0f), deltaPosition = new Vector2(n, 0f) } });
				break;
			// float.Parse follows the current culture, so a fraction must use that culture's
			// decimal mark.
			case "wait": Run(float.Parse(arg)); break;
			case "look": Look(canvas.transform, ""); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	void Run(float seconds)
	{
		// The frame count is rounded: 1 second gives 60 steps of 1/60, 0.01 gives Round(0.6) = 1
		// step, and zero or a negative time gives none.
		for (int i = 0; i < Math.Round(seconds / Frame); i++)
			Engine.Step(Frame);
	}

	void Tap(GameObject target, Action tap)
	{
		// A target is refused when it or any ancestor is hidden, but the frames after it still
		// run.
		if (target != null && target.activeInHierarchy)
			tap();
		else
			Console.WriteLine("nothing to tap there");
		Run(1f);
	}

	void Find(Button button) => Tap(button.interactable ? button.gameObject : null, () => game.Check(button));

	/// <summary>
	/// Prints the active part of the tree, indented two spaces per level. A hidden object is
	/// skipped with all its children, and a non-interactable button is marked found.
	/// </summary>
	static void Look(Transform obj, string indent)
	{
		if (!obj.gameObject.activeSelf)
			return;
		string text = obj.GetComponent<Text>()?.text, sprite = obj.GetComponent<Image>()?.sprite?.name, picture = obj.GetComponent<RawImage>()?.texture?.name;
		Console.WriteLine(indent + obj.gameObject.name + (text != null ? " \"" + text + "\"" : "") + (sprite != null ? " " + sprite : "")
			+ (picture != null ? " " + picture : "") + (obj.GetComponent<Button>()?.interactable == false ? " found" : ""));
		foreach (Transform child in obj)
			Look(child, indent + "  ");
	}

	static GameObject Make(string name, GameObject parent)
	{
		var obj = new GameObject(name);
		if (parent != null)
			obj.transform.parent = parent.transform;
		return obj;
	}

	static T Add<T>(string name, GameObject parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

	static Image[] Stars(GameObject parent) => new[] { 1, 2, 3 }.Select(i => Add<Image>("Star" + i, parent)).ToArray();

	static List<Button> Differences(GameObject picture) => Enumerable.Range(1, 5).Select(i => Add<Button>("Diff" + i, picture)).ToList();

	static T Animated<T>(string name, GameObject parent, string endEvent) where T : Component, new()
	{
		var obj = Make(name, parent);
		obj.AddComponent<Animator>().endEvent = endEvent;
		return obj.AddComponent<T>();
	}
}
