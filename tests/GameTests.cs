using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the start program's own scene and prefab, with 60 simulated frames a second,
/// and reads what the game prints and where its objects stand.
/// </summary>
public class GameTests
{
	/// <summary>
	/// All output goes into one writer; m_read is the offset past the last match, so each search
	/// sees only newer text.
	/// </summary>
	private readonly StringWriter m_out = new StringWriter();
	private int m_read;

	private void Start(int miniGame)
	{
		// Engine and console state are process-wide, which is why test parallelization is disabled
		// and each test resets first.
		Engine.Reset();
		Console.SetOut(m_out);
		Program.Scene(miniGame);
		// One frame lets InitializeGame run, so the GameBoy exists when Start returns.
		Frame();
	}

	/// <summary>
	/// A fixed 1/60 s step makes times deterministic.
	/// </summary>
	private void Frame(params KeyCode[] keys) { Engine.Frame(1 / 60f, keys); }

	private void Run(float seconds)
	{
		for (float end = Time.unscaledTime + seconds; Time.unscaledTime < end;) Frame();
	}

	/// <summary>Runs until the game prints text after what was read so far; returns the time.</summary>
	private float Until(string text)
	{
		int at;
		// 12000 frames is 200 simulated seconds.
		for (int frames = 0; (at = m_out.ToString().IndexOf(text, m_read)) < 0; frames++)
		{
			Assert.True(frames < 12000, "never printed: " + text);
			Frame();
		}
		// The match is consumed, so the same text must be printed again to be found by the next
		// call.
		m_read = at + text.Length;
		return Time.unscaledTime;
	}

	/// <summary>How many times the game has printed text.</summary>
	private int Count(string text) { return m_out.ToString().Split(text).Length - 1; }

	private static T Find<T>() where T : class
	{
		// Single throws unless exactly one object has the component.
		return Engine.Scene.Select(o => o.GetComponent<T>()).Single(c => c != null);
	}

	private static T Field<T>(object target, string name) { return (T)Engine.Field(target, name).GetValue(target); }

	/// <summary>The tens and ones digits that a counter shows.</summary>
	private static string Shown(string counter)
	{
		CounterScript script = Field<CounterScript>(Find<MiniGameManager>(), counter);
		// Tens come first, then ones: 47 reads "4" + "7".
		return Field<SpriteRenderer>(script, "m_secondRenderer").sprite.name + Field<SpriteRenderer>(script, "m_firstRenderer").sprite.name;
	}

	/// <summary>The next line that the minigames print, past the engine's [...] lines.</summary>
	private string NextLine()
	{
		string line;
		do
		{
			int start = m_read;
			Until("\n");
			line = m_out.ToString().Substring(start, m_read - start).Trim();
		}
		while (line.StartsWith("["));
		return line;
	}

	/// <summary>Starts the game and passes the menu with a press.</summary>
	private void Begin(int miniGame)
	{
		Start(miniGame);
		Until("[shows] Menu");
		Run(1);
		Frame(KeyCode.Z);
	}

	/// <summary>Plays one round to a win and the next to a loss.</summary>
	private void PlaysToWinThenLoss(int miniGame, Action win, Action lose)
	{
		Begin(miniGame);
		// The trailing newline makes this match only the whole Start line, not "[sound] SpeedUp"
		// or another clip that begins with the same letters.
		Until("[sound] Start\n");
		win();
		Until("[sound] Success");
		Assert.Equal("01", Shown("m_counterScript"));
		Until("[sound] Start\n");
		lose();
		Until("[sound] Fail");
	}

	[Fact]
	public void StartCreatesTheGameBoyOnce()
	{
		Start(-1);
		Assert.Single(Engine.Scene, o => o.name == "GameBoy");
		InitializeGame second = new GameObject("Initialize").AddComponent<InitializeGame>();
		Frame();
		// The second InitializeGame removes itself in its first frame, and no second GameBoy is
		// made.
		Assert.Null(second.GetComponent<InitializeGame>());
		Assert.Single(Engine.Scene, o => o.name == "GameBoy");
	}

	[Fact]
	public void GameFlowsFromMenuThroughRoundsToTheScoreAndBack()
	{
		Start(-1);
		Until("[shows] Menu");
		Run(3);
		Assert.DoesNotContain("[shows] Background", m_out.ToString());
		Frame(KeyCode.Z);
		Until("You won ");
		int wins = int.Parse(m_out.ToString().Substring(m_read).Split(' ')[0]);
		// Every round plays Start and the run ends after three losses, so starts equal wins plus
		// 3.
		Assert.Equal(wins + 3, Count("[sound] Start"));
		Assert.Equal(3, Count("[sound] Fail"));
		Until("[shows] Score screen");
		// The "00" format shows two digits, as the counter does: 7 wins shows "07".
		Assert.Equal(wins.ToString("00"), Shown("m_winScreen"));
		Until("[shows] Menu");
	}

	[Fact]
	public void CongaLineWinsOnTheMovesInOrderAndLosesOnAWrongOne()
	{
		PlaysToWinThenLoss(0, () =>
		{
			for (int i = 0; i < 3; i++) Frame(Enum.Parse<KeyCode>(NextLine()));
			Until("YOU ARE DANCE MASTER");
		}, () =>
		{
			// Pressing the other of Z and X from the first move is always a wrong move.
			Frame(NextLine() == "Z" ? KeyCode.X : KeyCode.Z);
			Until("YOU DANCED WRONG");
		});
	}

	[Fact]
	public void DontKillCatWinsUntouchedAndLosesOnAPress()
	{
		PlaysToWinThenLoss(1, () => Until("Cat is alive!"), () =>
		{
			Frame(KeyCode.UpArrow);
			Until("Cat died :(");
		});
	}

	[Fact]
	public void MimicDanceWinsOnTheShownSequenceAndLosesOnAWrongDirection()
	{
		Func<string, KeyCode> key = move => Enum.Parse<KeyCode>(move + "Arrow", true);
		PlaysToWinThenLoss(2, () =>
		{
			KeyCode[] sequence = Enumerable.Range(0, 4).Select(i => key(NextLine())).ToArray();
			foreach (KeyCode move in sequence) Frame(move);
			Until("Correct sequence!");
		}, () =>
		{
			KeyCode first = key(NextLine());
			// These reads move m_read past the rest of the sequence.
			for (int i = 0; i < 3; i++) NextLine();
			Frame(first == KeyCode.UpArrow ? KeyCode.DownArrow : KeyCode.UpArrow);
			Until("NOOO YOU MISSED");
		});
	}

	[Fact]
	public void PrayFastWinsOnEightPressesAndLosesOnSeven()
	{
		Action<int> pray = presses =>
		{
			// The empty frame separates presses, since a key counts as pressed only in the frame
			// it is given.
			for (int i = 0; i < presses; i++) { Frame(KeyCode.Z); Frame(); }
		};
		PlaysToWinThenLoss(3, () => { pray(8); Until("GOD SAVED YOU"); }, () => { pray(7); Until("NOT WORTHY"); });
	}

	[Fact]
	public void SpearDodgeWinsOnTheFreeSlotAndLosesOnAnother()
	{
		Action<bool> dodge = toFree =>
		{
			SpearDodge game = Find<SpearDodge>();
			int free = FreeSlot(game);
			// Slot s stands at x = -30 + 20s, that is -30, -10, 10 or 30; (free + 1) % 4 wraps
			// slot 3 to slot 0.
			int target = toFree ? free : (free + 1) % 4;
			Transform player = Field<Transform>(game, "m_player");
			while (player.position.x != -30 + target * 20)
			{
				Frame(player.position.x < -30 + target * 20 ? KeyCode.RightArrow : KeyCode.LeftArrow);
			}
		};
		PlaysToWinThenLoss(4, () => { dodge(true); Until("GOOD DODGE"); }, () => { dodge(false); Until("YOU GOT SPEARED"); });
	}

	private static int FreeSlot(SpearDodge game)
	{
		// Three spears cover four slots, so exactly one slot is free.
		return Enumerable.Range(0, 4).Single(slot => Field<Transform[]>(game, "m_spears").All(s => s.position.x != -30 + slot * 20));
	}

	[Fact]
	public void SpearDodgeFreesEachOfTheFourSlots()
	{
		Start(4);
		SpearDodge game = Find<SpearDodge>();
		HashSet<int> free = new HashSet<int>();
		for (int i = 0; i < 60; i++)
		{
			// Each fresh coroutine's first step places the spears again, so 60 draws should free
			// every slot.
			game.PlayMiniGame(3).MoveNext();
			free.Add(FreeSlot(game));
		}
		Assert.Equal(4, free.Count);
	}

	[Fact]
	public void SprintFromDoomWinsOnTenAlternatePressesAndLosesOnRepeats()
	{
		PlaysToWinThenLoss(5, () =>
		{
			for (int i = 0; i < 5; i++) { Frame(KeyCode.RightArrow); Frame(KeyCode.LeftArrow); }
			Until("RAN AWAY!");
		}, () =>
		{
			for (int i = 0; i < 10; i++) { Frame(KeyCode.RightArrow); Frame(); }
			Until("DIDN'T MAKE IT");
		});
	}

	[Fact]
	public void StopTheBarWinsInsideTheZoneAndLosesOutside()
	{
		PlaysToWinThenLoss(6, () =>
		{
			Transform bone = Field<Transform>(Find<StopTheBar>(), "m_bone");
			while (bone.position.x < 36) Frame();
			Frame(KeyCode.Z);
			Until("BONE IS STOPPED");
		}, () =>
		{
			Frame(KeyCode.Z);
			Until("NOT RIGHT AREA");
		});
	}

	private class Probe : MonoBehaviour
	{
		public string Seen = "";

		private void Update()
		{
			Seen += (GameBoyInput.PressA ? "A" : "") + (GameBoyInput.PressB ? "B" : "") + (GameBoyInput.PressUp ? "U" : "")
				+ (GameBoyInput.PressDown ? "D" : "") + (GameBoyInput.PressLeft ? "L" : "") + (GameBoyInput.PressRight ? "R" : "") + ",";
		}
	}

	[Fact]
	public void EachKeyActsAsItsButtonForOneFrameAndVibrates()
	{
		Start(-1);
		Probe probe = new GameObject("Probe").AddComponent<Probe>();
		foreach (KeyCode key in new[] { KeyCode.Z, KeyCode.X, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow })
		{
			Frame(key);
			Frame();
		}
		// Z is A and X is B; each button reads as pressed only in its own frame, and the empty
		// frame after it shows none.
		Assert.Equal("A,,B,,U,,D,,L,,R,,", probe.Seen);
		Assert.Equal(6, Count("[vibrate] 30 ms"));
	}

	[Fact]
	public void FiveWinsShowThePauseWithTheSpeedUpSoundAndShortenTheRounds()
	{
		Begin(1);
		float start = Until("DONT KILL CAT");
		// Precision 1 compares to one decimal place; the first level allows 5 s.
		Assert.Equal(5, Until("Cat is alive!") - start, 1);
		for (int i = 1; i < 5; i++) Until("Cat is alive!");
		Assert.DoesNotContain("[shows] Pause screen", m_out.ToString());
		// The pause and the SpeedUp sound come after the fifth win, when the level with 4 s
		// starts.
		Until("[shows] Pause screen\n[sound] SpeedUp");
		start = Until("DONT KILL CAT");
		Assert.Equal(4, Until("Cat is alive!") - start, 1);
	}

	[Fact]
	public void EachRoundStartsWithTheStartSoundAndEndsWithItsResultSound()
	{
		Begin(1);
		Until("[sound] Start\nDONT KILL CAT");
		Frame(KeyCode.Z);
		Until("Cat died :(\n[sound] Fail");
		Until("[sound] Start\nDONT KILL CAT");
		Until("Cat is alive!\n[sound] Success");
	}

	[Fact]
	public void CounterShowsTheOnesAndTheTensDigit()
	{
		Start(-1);
		CounterScript counter = Field<CounterScript>(Find<MiniGameManager>(), "m_counterScript");
		counter.setNumber(47);
		Assert.Equal("47", Shown("m_counterScript"));
		counter.setNumber(0);
		Assert.Equal("00", Shown("m_counterScript"));
	}

	[Fact]
	public void CameraSizeIsHalfTheScreenHeight()
	{
		Start(-1);
		Assert.Equal(72f, Camera.main.orthographicSize);
	}

	[Fact]
	public void IntroAdvancesEachFrameTimeAndPlaysItsSoundOnceOnItsFrame()
	{
		Start(-1);
		SpriteRenderer intro = Field<GameObject>(Find<MiniGameManager>(), "m_intro").GetComponent<SpriteRenderer>();
		string seen = "";
		for (int i = 0; i < 8; i++)
		{
			while (Time.unscaledTime < 0.25f + 0.5f * i) Frame();
			seen += intro.sprite.name.Last() + "" + Count("[sound] Intro") + ",";
		}
		// "31" means frame 3 is showing and the intro sound has played once.
		Assert.Equal("00,10,20,31,41,51,51,51,", seen);
	}

	[Fact]
	public void AnimationAddsItsRendererAndRestartsOnceWhenReenabled()
	{
		// No scene is made here, only a bare object with the animation.
		Engine.Reset();
		SpriteAnimation animation = new GameObject("Loop").AddComponent<SpriteAnimation>();
		Engine.Set(animation, "m_frames", new[] { new Sprite { name = "0" }, new Sprite { name = "1" }, new Sprite { name = "2" } });
		Run(0.5f);
		animation.enabled = false;
		animation.enabled = true;
		Run(1.2f);
		Assert.Equal("1", animation.GetComponent<SpriteRenderer>().sprite.name);
	}
}
