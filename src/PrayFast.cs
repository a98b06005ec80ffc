/*
 * Runs a button-mashing round: every press during the whole time limit scores a point, steps the
 * praying sprite and alternates between two sounds, and eight points win. A win slides the cloud
 * away over 0.3 s. A loss plays thunder while the lightning and then its explosion are moved into
 * place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrayFast : MiniGame {
	[SerializeField]
	private SpriteRenderer m_prayRenderer;
	[SerializeField]
	private Sprite[] m_sprites;
	[SerializeField]
	private AudioClip m_prayUp;
	[SerializeField]
	private AudioClip m_prayDown;
	[SerializeField]
	private AudioClip m_thunder;
	[SerializeField]
	private Transform m_cloud;
	[SerializeField]
	private Transform m_blixt;
	[SerializeField]
	private Transform m_blixtExplosion;

	private AudioSource m_audio;

	/// <summary>
	/// Kept as a field, so the up/down sound alternation carries over between rounds.
	/// </summary>
	private bool m_doPrayUp = true;

	protected override void Awake()
	{
		m_audio = GetComponent<AudioSource>();

		base.Awake();
	}

	public override IEnumerator PlayMiniGame(float timeLimit) {
		m_progress = 1;

		// Resets the cloud and parks both lightning transforms at (-200, -200), undoing the
		// positions a previous round's ending set.
		m_cloud.position = new Vector3(-25, 35, 0);
		m_blixt.position = new Vector3(-200, -200, 0);
		m_blixtExplosion.position = new Vector3(-200, -200, 0);

		print("PRAY, FAST");

		int currenteSprite = 0;
		m_prayRenderer.sprite = m_sprites[0];
		int goalPoints = 8;
		int currentPoints = 0;
		float startTime = Time.unscaledTime;

		while (Time.unscaledTime - startTime < timeLimit)
		{
			m_progress = 1 - (Time.unscaledTime - startTime) / timeLimit;

			if (GameBoyInput.PressAny)
			{
				currentPoints++;
				// The sprites cycle with wrap-around: with 3 sprites the index runs 1, 2, 0, 1.
				currenteSprite = (currenteSprite + 1) % m_sprites.Length;
				m_prayRenderer.sprite = m_sprites[currenteSprite];
				m_audio.clip = m_doPrayUp ? m_prayUp : m_prayDown;
				m_audio.Play();
				m_doPrayUp = !m_doPrayUp;
			}

			yield return null;
		}

		if(currentPoints >= goalPoints)
		{
			print("GOD SAVED YOU");
			m_win = true;

			float endTime = Time.unscaledTime;

			while (Time.unscaledTime - endTime < 0.3f)
			{
				Vector3 pos = m_cloud.position;
				// x is interpolated from -35 to 200 over 0.3 s and rounded to whole units.
				pos.x = Mathf.Round(Mathf.Lerp(-35, 200, (Time.unscaledTime - endTime) / 0.3f));
				m_cloud.position = pos;
				yield return null;
			}
		}
		else
		{
			m_audio.clip = m_thunder;

			yield return new WaitForSeconds(0.05f);

			m_blixt.position = new Vector3(-7, 3, 0);
			m_audio.Play();
			yield return new WaitForSeconds(0.05f);
			m_blixtExplosion.position = new Vector3(-24, -47, 0);
			yield return new WaitForSeconds(0.4f);
			print("NOT WORTHY");
			m_win = false;
		}

		m_progress = 0f;
	}
	
	protected override void Update () {
	}
}
