/*
 * Runs a dodge round over four slots at x = -30, -10, 10 and 30. One random slot is left free, and
 * the first three spears fill the others in order. The player moves left or right for two thirds
 * of the time limit, then all spears rise 15 units a frame for the last third. The round is won
 * only if the player ends on the free slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpearDodge : MiniGame {
	[SerializeField]
	private Transform[] m_spears;
	[SerializeField]
	private Transform m_player;

	protected override void Awake()
	{
		base.Awake();
	}

	public override IEnumerator PlayMiniGame(float timeLimit) {
		m_progress = 1;

		float startTime = Time.unscaledTime;

		// Random.Range with ints excludes the upper bound, so the free spot is any of the four
		// slots 0 to 3.
		int freeSpot = Random.Range(0, 4);


		print("AVOID THE SPEARS");

		int currentTransform = 0;

		for(int currentPosition = 0; currentPosition < 4; currentPosition++)
        {
			if (currentPosition != freeSpot)
			{
				m_spears[currentTransform].position = new Vector3(-30 + currentPosition * 20, -60, 0);
				currentTransform++;
			}
		}

		// The start slot is 0, 1 or 2, never 3.
		int playerPosition = Random.Range(0, 3);

		while (Time.unscaledTime - startTime < timeLimit - timeLimit/3f)
        {
			// Progress runs out at the end of the moving phase: a 3 s limit gives 2 s to move,
			// then 1 s of rising spears.
			m_progress = 1 - (Time.unscaledTime - startTime) / (timeLimit - timeLimit / 3f);

			if(GameBoyInput.PressLeft && playerPosition != 0)
            {
				playerPosition--;
            }

			if (GameBoyInput.PressRight && playerPosition != 3)
			{
				playerPosition++;
			}

			m_player.position = new Vector3(-30 + playerPosition * 20, 0, 0);

			yield return null;
		}

		startTime = Time.unscaledTime;

		while (Time.unscaledTime - startTime < timeLimit/3f)
		{
			m_progress = 0f;

			for(int i = 0; i < m_spears.Length; i++)
            {
				Vector3 pos = m_spears[i].position;
				pos.y += 15;
				m_spears[i].position = pos;
			}

			yield return null;
		}

		if(playerPosition == freeSpot)
        {
			m_win = true;
			print("GOOD DODGE");
        }
        else
        {
			m_win = false;
			print("YOU GOT SPEARED");
		}

		m_progress = 0f;
	}
	
	protected override void Update () {
        base.Update();
	}
}
