// The start program does the engine's part that its scene and prefab files would: it makes the
// first scene and the "GameBoy" prefab in code, with blank named art and sounds, then runs frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Runs about 60 frames a second until standard input ends; each line names the keys pressed
	/// in the next frame. The optional argument sets m_debugMiniGame.
	/// </summary>
	public static void Main(string[] args)
	{
		// Without an argument -1 is passed as m_debugMiniGame; an argument that is not a whole
		// number makes int.Parse throw before any object exists.
		Scene(args.Length > 0 ? int.Parse(args[0]) : -1);
		BlockingCollection<string> lines = new BlockingCollection<string>();
		// Console.ReadLine blocks, so lines are read on their own thread and frames keep running
		// while no key is pressed.
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			// Marks the end of input; the frame loop stops once every line already queued has been
			// used.
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		float last = 0;
		while (!lines.IsCompleted)
		{
			// Returns at once. With no line waiting the frame gets no keys, and lines that arrive
			// together are spread over later frames, one per frame.
			lines.TryTake(out string line);
			float now = (float)clock.Elapsed.TotalSeconds;
			// The step is real elapsed time, so a slow frame gets a larger delta. A word that
			// names no KeyCode becomes KeyCode.None instead of throwing.
			Engine.Frame(now - last, (line ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)
				.Select(key => Enum.TryParse(key, true, out KeyCode code) ? code : KeyCode.None));
			last = now;
			// Sleeping 16 ms plus the frame's own work gives roughly 60 frames a second.
			Thread.Sleep(16);
		}
	}

	/// <summary>The first scene: a camera, and the object that creates the "GameBoy" prefab.</summary>
	public static void Scene(int debugMiniGame)
	{
		// This is registered before InitializeGame is created, so the "GameBoy" prefab exists when
		// InitializeGame runs; the factory captures debugMiniGame.
		Resources.Add("GameBoy", GameObject.Prefab(() => GameBoy(debugMiniGame)));
		new GameObject("Main Camera").AddComponent<Camera>().gameObject.AddComponent<PixelPerfectCamera>();
		new GameObject("Initialize").AddComponent<InitializeGame>();
	}

	private static GameObject GameBoy(int debugMiniGame)
	{
		GameObject gameBoy = new GameObject("GameBoy");
		gameBoy.AddComponent<GameBoyInput>();
		gameBoy.AddComponent<AudioSource>();
		Make(gameBoy.AddComponent<AudioManager>(), "m_start", Clip("Start"), "m_success", Clip("Success"),
			"m_fail", Clip("Fail"), "m_speedUp", Clip("SpeedUp"));

		GameObject intro = new GameObject("Intro");
		// The first frame is set here too, so the intro has a sprite before the animation changes
		// it.
		intro.AddComponent<SpriteRenderer>().sprite = Sprite("Intro 0");
		// Six frames of 0.5 s with no loop stay on "Intro 5" from 2.5 s on.
		Make(intro.AddComponent<SpriteAnimation>(), "m_frameTime", 0.5f, "m_loop", false,
			"m_frames", Enumerable.Range(0, 6).Select(i => Sprite("Intro " + i)).ToArray());
		intro.AddComponent<AudioSource>().clip = Clip("Intro");
		// The intro sound plays once, when frame 3 shows at 1.5 s.
		Make(intro.AddComponent<PlaySoundOnFrame>(), "m_frame", 3);

		// DifficultyHelper is private, so it is reached by name; if it is renamed the type is null
		// and Array.CreateInstance throws.
		Type helperType = typeof(MiniGameManager).GetNestedType("DifficultyHelper", BindingFlags.NonPublic);
		Array levels = Array.CreateInstance(helperType, 3);
		for (int i = 0; i < levels.Length; i++)
		{
			// The levels are 0 wins for 5 s, 5 wins for 4 s and 10 wins for 3 s; true allows a
			// non-public constructor.
			levels.SetValue(Make(Activator.CreateInstance(helperType, true), "m_gamesWon", i * 5, "m_timeLimit", 5f - i), i);
		}

		// The index of each game here is the number given as m_debugMiniGame, and the tests rely
		// on this order.
		MiniGame[] miniGames =
		{
			Game<CongaLine>("Conga line", "m_bButtonSprite", Sprite("B button"), "m_aButtonSprite", Sprite("A button"),
				"m_ButtonRenderer", Renderer("Button"), "m_Drummer1", Sprite("Drummer 1"), "m_Drummer2", Sprite("Drummer 2"),
				"m_DrummerRenderer", Renderer("Drummer")),
			Game<DontKillCat>("Dont kill cat", "m_catRenderer", Renderer("Cat"), "m_spriteDead", Sprite("Cat dead"),
				"m_spriteAlive1", Sprite("Cat alive 1"), "m_spriteAlive2", Sprite("Cat alive 2"), "m_Button3", Sprite("Button 3"),
				"m_Button4", Sprite("Button 4"), "m_ButtonRenderer", Renderer("Button"), "m_axe", new GameObject("Axe").transform),
			Game<MimicDance>("Mimic dance", "m_idleSprite", Sprite("Idle"), "m_upSprite", Sprite("Up"), "m_downSprite", Sprite("Down"),
				"m_leftSprite", Sprite("Left"), "m_rightSprite", Sprite("Right"), "m_renderer", Renderer("Dancer"),
				"m_danceFeedback", Clip("Dance"), "m_playerFeedback", Clip("Player dance")),
			Game<PrayFast>("Pray fast", "m_prayRenderer", Renderer("Prayer"), "m_sprites", new[] { Sprite("Pray 1"), Sprite("Pray 2") },
				"m_prayUp", Clip("Pray up"), "m_prayDown", Clip("Pray down"), "m_thunder", Clip("Thunder"),
				"m_cloud", new GameObject("Cloud").transform, "m_blixt", new GameObject("Blixt").transform,
				"m_blixtExplosion", new GameObject("Blixt explosion").transform),
			Game<SpearDodge>("Spear dodge", "m_spears", Enumerable.Range(0, 3).Select(i => new GameObject("Spear").transform).ToArray(),
				"m_player", new GameObject("Player").transform),
			Game<SprintFromDoom>("Sprint from doom", "m_snailSprite1", Sprite("Snail 1"), "m_snailSprite2", Sprite("Snail 2"),
				"m_snailSprint1", Sprite("Snail sprint 1"), "m_snailSprint2", Sprite("Snail sprint 2"),
				"m_snailCrushed", Sprite("Snail crushed"), "m_snail", Renderer("Snail").gameObject,
				"m_Crusher", new GameObject("Crusher").transform, "m_snailLeft", Clip("Snail left"), "m_snailRight", Clip("Snail right"),
				"m_leftArrow", Sprite("Left arrow"), "m_rightArrow", Sprite("Right arrow"), "m_arrowRenderer", Renderer("Arrow")),
			Game<StopTheBar>("Stop the bar", "m_bone", new GameObject("Bone").transform),
		};

		Make(gameBoy.AddComponent<MiniGameManager>(), "m_intro", intro, "m_menuOverlay", Renderer("Menu").gameObject,
			"m_background", Renderer("Background").gameObject, "m_pauseScreen", Renderer("Pause screen").gameObject,
			"m_timeBar", Renderer("Time bar").gameObject, "m_tutorialRenderer", Renderer("Tutorial"),
			"m_storrySprite", Sprite("Story"), "m_miniGames", miniGames, "m_difficultyLevels", levels,
			"m_counter", Counter("Counter").gameObject, "m_winScreen", Counter("Score screen"), "m_debugMiniGame", debugMiniGame);
		return gameBoy;
	}

	/// <summary>Sets serialized fields, given as name and value pairs.</summary>
	private static T Make<T>(T target, params object[] fields)
	{
		// Fields come in pairs and are set in order, so a later pair overwrites an earlier one. An
		// odd count throws IndexOutOfRangeException, and a name that is not a string throws
		// InvalidCastException.
		for (int i = 0; i < fields.Length; i += 2) Engine.Set(target, (string)fields[i], fields[i + 1]);
		return target;
	}

	/// <summary>A minigame's object, with an AudioSource and its two tutorial sprites.</summary>
	private static MiniGame Game<T>(string name, params object[] fields) where T : MiniGame, new()
	{
		GameObject gameObject = new GameObject(name);
		gameObject.AddComponent<AudioSource>();
		// Tutorial sprites are named after the game, e.g. "Conga line tutorial 1", and are set
		// last.
		return Make(gameObject.AddComponent<T>(), fields.Concat(new object[]
			{ "m_tutorial1", Sprite(name + " tutorial 1"), "m_tutorial2", Sprite(name + " tutorial 2") }).ToArray());
	}

	private static CounterScript Counter(string name)
	{
		// Entry i of m_numbers is the sprite named after digit i, so digits 0–9 map straight to
		// indexes.
		return Make(new GameObject(name).AddComponent<CounterScript>(), "m_numbers", Enumerable.Range(0, 10).Select(i => Sprite(i.ToString())).ToArray(),
			"m_firstRenderer", Renderer(name + " ones"), "m_secondRenderer", Renderer(name + " tens"));
	}

	private static SpriteRenderer Renderer(string name) { return new GameObject(name).AddComponent<SpriteRenderer>(); }
	private static Sprite Sprite(string name) { return new Sprite { name = name }; }
	private static AudioClip Clip(string name) { return new AudioClip { name = name }; }
}
