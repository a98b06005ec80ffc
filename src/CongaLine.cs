/*
 * Runs a timed rhythm round: it builds a random three-step sequence of A/B presses, shows the
 * prompt for the current step, and advances on each matching press read through GameBoyInput. Each
 * correct press flips the drummer between two sprites. A wrong press or running out of time ends
 * the round as a loss, and finishing the sequence ends it as a win. m_progress falls from 1 to 0
 * with elapsed unscaled time so the manager can draw the time bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CongaLine : MiniGame {
	[SerializeField]
	private Sprite m_xButtonSprite;
	[SerializeField]
	private Sprite m_zButtonSprite;
	[SerializeField]
	private Sprite m_bButtonSprite;
	[SerializeField]
	private Sprite m_aButtonSprite;
	[SerializeField]
	private SpriteRenderer m_ButtonRenderer;
	[SerializeField]
	private Sprite m_Drummer1;
	[SerializeField]
	private Sprite m_Drummer2;
	[SerializeField]
	private SpriteRenderer m_DrummerRenderer;

    private enum Buttons {Z,X};

	private Buttons[] m_sequence;

	protected override void Awake()
	{
        base.Awake();
    }

    public override IEnumerator PlayMiniGame(float timeLimit) {
		m_progress = 1;
		bool drummerState = true;

		m_DrummerRenderer.sprite = m_Drummer1;

		m_sequence = new Buttons[3];

		for (int i = 0; i < m_sequence.Length; i++)
		{
			// Picks evenly from both enum values, because the int overload of Random.Range never
			// returns values.Length.
			System.Array values = System.Enum.GetValues(typeof(Buttons));
			m_sequence[i] = (Buttons)values.GetValue(Random.Range(0, values.Length));
		}

		float startTime = Time.unscaledTime;

		int currentMove = 0;

		print(m_sequence[currentMove].ToString());

		while(Time.unscaledTime - startTime < timeLimit)
		{
			m_progress = 1 - (Time.unscaledTime - startTime)/timeLimit;

			// Z steps show the A-button sprite and X steps the B-button sprite, matching the
			// mapping in GetKeyDown.
			if (m_sequence[currentMove] == Buttons.Z)
			{
				m_ButtonRenderer.sprite = m_aButtonSprite;
			}
			else
			{
				m_ButtonRenderer.sprite = m_bButtonSprite;
			}

			KeyCode input = GetKeyDown();

            if (input != KeyCode.None)
			{
				if(input == KeyCode.Z && m_sequence[currentMove] == Buttons.Z || input == KeyCode.X && m_sequence[currentMove] == Buttons.X)
				{
                    currentMove++;

                    drummerState = !drummerState;

                    if (drummerState)
                    {
                        m_DrummerRenderer.sprite = m_Drummer1;
                    }
                    else
                    {
                        m_DrummerRenderer.sprite = m_Drummer2;
                    }

					if (currentMove >= m_sequence.Length)
					{
						print("YOU ARE DANCE MASTER");
						m_win = true;
						m_progress = 0f;
						yield break;
					}

					print(m_sequence[currentMove].ToString());
				}
				else
				{
					print("YOU DANCED WRONG");
					m_win = false;
					m_progress = 0f;
					yield break;
				}
			}

			yield return null;
		}

		m_progress = 0f;
		print("THIS IS NOT A SLOWDANCE");
		m_win = false;
	}

	/// <summary>
	/// Translates the shared button flags into the keys the sequence check uses: B becomes X and A
	/// becomes Z, and B takes priority if both are down in the same frame.
	/// </summary>
	private KeyCode GetKeyDown()
    {
		if (GameBoyInput.PressB)
		{
			return KeyCode.X;
		}
		if (GameBoyInput.PressA)
		{
			return KeyCode.Z;
		}

		return KeyCode.None;
    }

    protected override void Update()
	{
        base.Update();
	}
}
