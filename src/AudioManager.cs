/*
 * Plays the game's one-off sound effects through the AudioSource on the same GameObject. Other
 * scripts reach it through the static Instance, which the first Awake sets.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	[SerializeField]
	private AudioClip m_start;
	[SerializeField]
	private AudioClip m_success;
	[SerializeField]
	private AudioClip m_fail;
	[SerializeField]
	private AudioClip m_speedUp;

	private static AudioManager _instance = null;
	public static AudioManager Instance { get { return _instance; } }

	private AudioSource m_audio;

	private void Awake()
	{
		// A second AudioManager removes only its own component, so Instance keeps pointing at the
		// first one.
		if (_instance != null)
		{
			Destroy(this);
			return;
		}

		_instance = this;
		m_audio = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Each Play method swaps the clip on the one shared source, so starting a sound cuts off
	/// whichever one was playing.
	/// </summary>
	public void PlayStartSound()
	{
		m_audio.clip = m_start;
		m_audio.Play();
	}
	public void PlaySuccessSound()
	{
		m_audio.clip = m_success;
		m_audio.Play();
	}
	public void PlayFailSound()
	{
		m_audio.clip = m_fail;
		m_audio.Play();
	}
	public void PlaySpeedUpSound()
	{
		m_audio.clip = m_speedUp;
		m_audio.Play();
	}
}
