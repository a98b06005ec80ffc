using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the start program's own scene and prefab, with 60 simulated frames a second,
/// and reads what the game prints and where its objects stand.
/// </summary>
public class GameTests
{
	private readonly StringWriter m_out = new StringWriter();
	private int m_read;

	private void Start(int miniGame)
	{
		Engine.Reset();
		Console.SetOut(m_out);
		Program.Scene(miniGame);
		Frame();
	}

	private void Frame(params KeyCode[] keys) { Engine.Frame(1 / 60f, keys); }

	private void Run(float seconds)
	{
		for (float end = Time.unscaledTime + seconds; Time.unscaledTime < end;) Frame();
	}

	/// <summary>Runs until the game prints text after what was read so far; returns the time.</summary>
	private float Until(string text)
	{
		int at;
		for (int frames = 0; (at = m_out.ToString().IndexOf(text, m_read)) < 0; frames++)
		{
			Assert.True(frames < 12000, "never printed: " + text);
			Frame();
		}
		m_read = at + text.Length;
		return Time.unscaledTime;
	}

	private static T Find<T>() where T : class
	{
		return Engine.Scene.Select(o => o.GetComponent<T>()).Single(c => c != null);
	}

	private static T Field<T>(object target, string name)
	{
		Type type = target.GetType();
		while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null) type = type.BaseType;
		return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>The tens and ones digits that a counter shows.</summary>
	private static string Shown(string counter)
	{
		CounterScript script = Field<CounterScript>(Find<MiniGameManager>(), counter);
		return Field<SpriteRenderer>(script, "m_secondRenderer").sprite.name + Field<SpriteRenderer>(script, "m_firstRenderer").sprite.name;
	}

	[Fact]
	public void StartCreatesTheGameBoyOnce()
	{
		Start(-1);
		Assert.Single(Engine.Scene, o => o.name == "GameBoy");
		InitializeGame second = new GameObject("Initialize").AddComponent<InitializeGame>();
		Frame();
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
		string output = m_out.ToString();
		int wins = int.Parse(output.Substring(m_read).Split(' ')[0]);
		Assert.Equal(wins + 3, output.Split("[sound] Start").Length - 1);
		Assert.Equal(3, output.Split("[sound] Fail").Length - 1);
		Until("[shows] Score screen");
		Assert.Equal(wins.ToString("00"), Shown("m_winScreen"));
		Until("[shows] Menu");
	}
}
