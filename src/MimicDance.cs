/*
 * Runs a memory round: it shows a random sequence of four directions as poses, each with a sound.
 * The player then has timeLimit seconds to repeat the sequence in order with the direction
 * buttons. Each correct press plays a feedback sound and advances; a wrong press or a timeout is a
 * loss, and repeating all four is a win. The showing phase does not count against timeLimit, and
 * m_progress stays at 1 until input is accepted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MimicDance : MiniGame {
	private enum Directions {UP,DOWN,LEFT,RIGHT};

	[SerializeField]
	private Sprite m_idleSprite;
	[SerializeField]
	private Sprite m_upSprite;
	[SerializeField]
	private Sprite m_downSprite;
	[SerializeField]
	private Sprite m_leftSprite;
	[SerializeField]
	private Sprite m_rightSprite;
	[SerializeField]
	private SpriteRenderer m_renderer;
	[SerializeField]
	private AudioClip m_danceFeedback;
	[SerializeField]
	private AudioClip m_playerFeedback;

	private AudioSource m_audio;

	private Directions[] m_sequence;

	protected override void Awake()
	{
		m_audio = GetComponent<AudioSource>();

		base.Awake();
	}

	public override IEnumerator PlayMiniGame(float timeLimit) {
		m_progress = 1;

		m_renderer.sprite = m_idleSprite;

		m_sequence = new Directions[4];

		for(int i = 0; i < m_sequence.Length; i++)
		{
			System.Array values = System.Enum.GetValues(typeof(Directions));
			m_sequence[i] = (Directions)values.GetValue(Random.Range(0, values.Length));
		}

		for(int i = 0; i < m_sequence.Length; i++)
		{
			float startShowTime = Time.unscaledTime;

			// Each direction holds its pose until 0.4 s after it began, then the idle sprite until
			// 0.5 s, so showing the four steps takes about 2 s.
			switch (m_sequence[i])
			{
				case Directions.DOWN:
					m_renderer.sprite = m_downSprite;
					break;
				case Directions.UP:
					m_renderer.sprite = m_upSprite;
					break;
				case Directions.LEFT:
					m_renderer.sprite = m_leftSprite;
					break;
				case Directions.RIGHT:
					m_renderer.sprite = m_rightSprite;
					break;
			}

			m_audio.clip = m_danceFeedback;
			m_audio.Play();

			while (Time.unscaledTime - startShowTime < 0.4f)
			{
				yield return null;
			}

			m_renderer.sprite = m_idleSprite;

			while (Time.unscaledTime - startShowTime < 0.5f)
			{
				yield return null;
			}

			print(m_sequence[i].ToString());
		}

		m_renderer.sprite = m_idleSprite;

		float startTime = Time.unscaledTime;

		int currentSeq = 0;

		while (Time.unscaledTime - startTime < timeLimit)
		{
			m_progress = 1 - (Time.unscaledTime - startTime) / timeLimit;

			KeyCode input = GetKeyDown();

			// currentSeq always stays below the sequence length inside this loop, because reaching
			// the length returns at once.
			Directions dir = m_sequence[currentSeq];

			if (input != KeyCode.None)
			{
				if (input == KeyCode.UpArrow && dir == Directions.UP ||
					input == KeyCode.DownArrow && dir == Directions.DOWN ||
					input == KeyCode.LeftArrow && dir == Directions.LEFT ||
					input == KeyCode.RightArrow && dir == Directions.RIGHT)
				{
					currentSeq++;

					m_audio.clip = m_playerFeedback;
					m_audio.Play();

					if (currentSeq >= m_sequence.Length)
					{
						m_win = true;

						print("Correct sequence!");
						m_progress = 0f;
						yield break;
					}
				}
				else
				{
					m_win = false;

					print("NOOO YOU MISSED");
					m_progress = 0f;
					yield break;
				}
			}

			yield return null;
		}

		m_win = false;

		m_progress = 0f;
		print("Out of time :(");
	}

	/// <summary>
	/// Maps the shared flags to arrow keys, checking up, left, right and down in that order, so
	/// only the first of several presses in one frame counts.
	/// </summary>
	private KeyCode GetKeyDown()
	{
		if (GameBoyInput.PressUp)
		{
			return KeyCode.UpArrow;
		}
		if (GameBoyInput.PressLeft)
		{
			return KeyCode.LeftArrow;
		}
		if (GameBoyInput.PressRight)
		{
			return KeyCode.RightArrow;
		}
		if (GameBoyInput.PressDown)
		{
			return KeyCode.DownArrow;
		}

		return KeyCode.None;
	}

	protected override void Update()
	{
        base.Update();
	}
}
