/*
 * Base for every mini-game. PlayMiniGame runs one round as a coroutine, moving Progress from 1 to
 * 0 for the time bar and setting Win before it finishes. The two tutorial sprites are what the
 * manager flashes before the round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class MiniGame : MonoBehaviour {
	[SerializeField]
	private Sprite m_tutorial1;
	[SerializeField]
	private Sprite m_tutorial2;

	protected float m_progress = 1f;
	protected bool m_win = false;

	public bool Win { get { return m_win; } }
	public float Progress { get { return m_progress; } }
	public Sprite Tutorial1 { get { return m_tutorial1; } }
	public Sprite Tutorial2 { get { return m_tutorial2; } }

	protected virtual void Awake()
	{

	}
	
	public abstract IEnumerator PlayMiniGame(float timeLimit);
	
	protected virtual void Update ()
	{
		
	}
}
