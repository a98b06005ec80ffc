/*
 * Drives the whole session. Awake hides every screen and starts the intro, which hands over to
 * MiniGameSequence. That coroutine waits for a press on the menu and shows the story. It then
 * repeatedly picks a random mini-game, shows a speed-up screen whenever the difficulty level
 * changes, flashes the tutorial, runs the game and scales the time bar by its Progress until it
 * ends. Wins raise the counter, and the third fail shows the win count and restarts the sequence
 * in a fresh coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameManager : MonoBehaviour
{
	[System.Serializable]
	private class DifficultyHelper
	{
		[SerializeField]
		private int m_gamesWon;
		[SerializeField]
		private float m_timeLimit;

		public int GamesWon { get { return m_gamesWon; } }
		public float TimeLimit { get { return m_timeLimit; } }
	}

	private bool m_running = false;

	[SerializeField]
	private GameObject m_intro;
	[SerializeField]
	private GameObject m_menuOverlay;
	[SerializeField]
	private GameObject m_background;
	[SerializeField]
	private GameObject m_pauseScreen;
	[SerializeField]
	private GameObject m_timeBar;
	[SerializeField]
	private SpriteRenderer m_tutorialRenderer;
	[SerializeField]
	private Sprite m_storrySprite;
	[SerializeField]
	private MiniGame[] m_miniGames;
	[SerializeField]
	private DifficultyHelper[] m_difficultyLevels;
	[SerializeField]
	private GameObject m_counter;
	private CounterScript m_counterScript;
	[SerializeField]
	private CounterScript m_winScreen;

	private int m_wins;
	private int m_fails;
	[SerializeField]
	private int m_debugMiniGame = -1;

	private DifficultyHelper m_currentDifficulty;

	// Use this for initialization
	private void Awake()
	{
		m_counterScript = m_counter.GetComponent<CounterScript>();

		for (int i = 0; i < m_miniGames.Length; i++)
		{
			m_miniGames[i].gameObject.SetActive(false);
		}

		m_intro.SetActive(false);
		m_menuOverlay.SetActive(false);
		m_background.SetActive(false);
		m_pauseScreen.SetActive(false);
		m_counter.SetActive(false);
		m_tutorialRenderer.gameObject.SetActive(false);
		m_winScreen.gameObject.SetActive(false);

		StartCoroutine(IntroSequence());
	}

	private IEnumerator IntroSequence()
	{
		m_intro.SetActive(true);

		yield return new WaitForSeconds(5);

		m_intro.SetActive(false);

		StartCoroutine(MiniGameSequence());
	}

	private IEnumerator MiniGameSequence()
	{
		m_counterScript.setNumber(0);
		m_wins = 0;
		m_fails = 0;

		m_currentDifficulty = m_difficultyLevels[0];

		m_menuOverlay.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		// This check starts only after the half-second wait, so a press during that wait does not
		// leave the menu.
		while (!GameBoyInput.PressAny)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		m_menuOverlay.SetActive(false);

		m_background.SetActive(true);
		m_tutorialRenderer.gameObject.SetActive(true);
		m_tutorialRenderer.sprite = m_storrySprite;

		yield return new WaitForSeconds(4);

		m_tutorialRenderer.gameObject.SetActive(false);
		m_timeBar.SetActive(true);

		while (true)
		{
			MiniGame currentMiniGame = m_miniGames[Random.Range(0, m_miniGames.Length)];

			// Any value above -1 replaces the random pick with that index of m_miniGames.
			if (m_debugMiniGame > -1)
			{
				currentMiniGame = m_miniGames[m_debugMiniGame];
			}

			DifficultyHelper newDifficulty = GetDifficulty();

			// The levels are compared by reference, so the pause screen and speed-up sound appear
			// only when GetDifficulty returns a different level object than in the last round.
			if(newDifficulty != m_currentDifficulty)
			{
				m_currentDifficulty = newDifficulty;
				m_pauseScreen.SetActive(true);
				AudioManager.Instance.PlaySpeedUpSound();
				yield return new WaitForSeconds(2.5f);
				m_pauseScreen.SetActive(false);
			}

			m_tutorialRenderer.gameObject.SetActive(true);
			m_counter.SetActive(true);
			m_tutorialRenderer.sprite = currentMiniGame.Tutorial1;
			yield return new WaitForSeconds(0.5f);
			m_tutorialRenderer.sprite = currentMiniGame.Tutorial2;
			yield return new WaitForSeconds(0.5f);
			m_tutorialRenderer.sprite = currentMiniGame.Tutorial1;
			yield return new WaitForSeconds(0.5f);

			m_tutorialRenderer.gameObject.SetActive(false);
			m_counter.SetActive(false);
			currentMiniGame.gameObject.SetActive(true);

			AudioManager.Instance.PlayStartSound();

			// StartCoroutine runs runningCoroutine up to its first yield immediately, so m_running
			// is already true when the loop below first checks it.
			StartCoroutine(runningCoroutine(currentMiniGame.PlayMiniGame(m_currentDifficulty.TimeLimit)));

			while (m_running)
			{
				m_timeBar.transform.localScale = new Vector3(currentMiniGame.Progress, 1, 1);
				yield return null;
			}

			m_timeBar.transform.localScale = new Vector3(0, 1, 1);

			if (currentMiniGame.Win)
			{
				m_wins++;
				m_counterScript.setNumber(m_wins);
				AudioManager.Instance.PlaySuccessSound();
			}
			else
			{
				m_fails++;
				AudioManager.Instance.PlayFailSound();
			}

			currentMiniGame.gameObject.SetActive(false);

			// The session ends on the third fail, whatever the number of wins.
			if(m_fails >= 3)
			{
				print("You won " + m_wins + " times!");
				m_winScreen.gameObject.SetActive(true);
				m_winScreen.setNumber(m_wins);
				yield return new WaitForSeconds(5);
				m_winScreen.gameObject.SetActive(false);
				break;
			}
		}

		m_background.SetActive(false);

		// A new sequence coroutine starts again from the menu with wins and fails reset, and this
		// one then finishes.
		StartCoroutine(MiniGameSequence());
	}

	/// <summary>
	/// Returns the level with the highest GamesWon that does not exceed m_wins, falling back to the
	/// first entry. For example, with thresholds 0, 3 and 6 and 4 wins it returns the level for 3.
	/// Ties keep the earliest entry, and the loop never picks a threshold of 0 or less.
	/// </summary>
	private DifficultyHelper GetDifficulty()
	{
		DifficultyHelper diff = m_difficultyLevels[0];
		int maxWins = 0;

		for(int i = 0; i < m_difficultyLevels.Length; i++)
		{
			DifficultyHelper helper = m_difficultyLevels[i];
			if(m_wins >= helper.GamesWon && helper.GamesWon > maxWins)
			{
				maxWins = helper.GamesWon;
				diff = helper;
			}
		}

		return diff;
	}

	/// <summary>
	/// Wraps a mini-game coroutine so m_running is true from its start until it ends.
	/// </summary>
	private IEnumerator runningCoroutine(IEnumerator coroutine)
	{
		m_running = true;
		yield return StartCoroutine(coroutine);
		m_running = false;
	}
}
