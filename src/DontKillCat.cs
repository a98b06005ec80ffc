/*
 * Runs a round the player wins by pressing nothing until the time limit passes. Meanwhile the cat
 * and the button prompt alternate between two sprites, and the phone vibrates on each swap. Any
 * press ends the round as a loss, swings the axe across, shows the dead cat and pauses before
 * returning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DontKillCat : MiniGame {
    [SerializeField]
	private SpriteRenderer m_catRenderer;
    [SerializeField]
    private Sprite m_spriteDead;
	[SerializeField]
	private Sprite m_spriteAlive1;
	[SerializeField]
	private Sprite m_spriteAlive2;

	[SerializeField]
	private Sprite m_Button1;
	[SerializeField]
	private Sprite m_Button2;
	[SerializeField]
	private Sprite m_Button3;
	[SerializeField]
	private Sprite m_Button4;
	[SerializeField]
	private SpriteRenderer m_ButtonRenderer;

	[SerializeField]
	private Transform m_axe;

	protected override void Awake()
	{
		m_catRenderer.sprite = m_spriteAlive1;
		base.Awake();
	}

	public override IEnumerator PlayMiniGame (float timeLimit) {
		m_progress = 1;

		// Puts the axe back at its start, because a lost round leaves it moved to the right.
		m_axe.position = new Vector3(-53, 0, 0);

		print("DONT KILL CAT");
		m_catRenderer.sprite = m_spriteAlive1;
		float startTime = Time.unscaledTime;

		while (Time.unscaledTime - startTime < timeLimit)
		{
			m_progress = 1 - (Time.unscaledTime - startTime) / timeLimit;

			Sprite prevSprite = m_catRenderer.sprite;

			// Elapsed time is measured in fifths of the limit and rounded, so the sprites swap
			// every fifth. With a 5 s limit the first pair shows until 0.5 s, the other pair until
			// 1.5 s, and so on.
			if (Mathf.Round(((Time.unscaledTime - startTime) / (timeLimit * 0.2f)) ) % 2f == 0)
			{
				m_catRenderer.sprite = m_spriteAlive2;
				m_ButtonRenderer.sprite = m_Button3;
			}
			else
			{
				m_catRenderer.sprite = m_spriteAlive1;
				m_ButtonRenderer.sprite = m_Button4;
			}

			if (m_catRenderer.sprite != prevSprite)
			{
				Vibration.Vibrate(50);
			}

			if (GameBoyInput.PressAny)
			{
				m_win = false;

				print("Cat died :(");

				float deadTime = Time.unscaledTime;

				// For 0.2 s the axe moves 10 units right each frame. The dead sprite is set only
				// during the first 0.1 s and then stays.
				while (Time.unscaledTime - deadTime < 0.2)
				{
					Vector3 pos = m_axe.position;

					pos.x += 10;


					if (Time.unscaledTime - deadTime < 0.1)
					{
						m_catRenderer.sprite = m_spriteDead;
					}

					m_axe.position = pos;

					yield return null;
				}


				yield return new WaitForSeconds(0.5f);
				m_progress = 0f;
				yield break;
			}

			yield return null;
		}

		m_win = true;

		print("Cat is alive!");
		m_progress = 0f;
	}

    protected override void Update()
	{
        base.Update();
	}
}
