/*
 * Holds the six virtual button presses for a single frame and exposes them through static
 * properties that read the instance set by the first Awake. Presses arrive from the keyboard in
 * Update, with Z and X acting as A and B and the arrow keys as the directions, or from any caller
 * of the public OnPress methods. Each of those methods also calls Vibration.Vibrate(30).
 * LateUpdate clears every flag, so a press is visible to Update methods and to coroutines resumed
 * after Update in that frame, and is gone on the next.
 */
using UnityEngine;

public class GameBoyInput : MonoBehaviour
{
	private static GameBoyInput _instance = null;
	public static GameBoyInput Instance { get { return _instance; } }

	private bool m_pressA = false;
	/// <summary>
	/// These static properties dereference _instance, so an active GameBoyInput must already exist
	/// when they are read.
	/// </summary>
	public static bool PressA { get { return _instance.m_pressA; } }
	private bool m_pressB = false;
	public static bool PressB { get { return _instance.m_pressB; } }
	private bool m_pressUp = false;
	public static bool PressUp { get { return _instance.m_pressUp; } }
	private bool m_pressDown = false;
	public static bool PressDown { get { return _instance.m_pressDown; } }
	private bool m_pressLeft = false;
	public static bool PressLeft { get { return _instance.m_pressLeft; } }
	private bool m_pressRight = false;
	public static bool PressRight { get { return _instance.m_pressRight; } }
	public static bool PressAny { get { return _instance.m_pressA || _instance.m_pressB || _instance.m_pressUp || _instance.m_pressDown || _instance.m_pressLeft || _instance.m_pressRight; } }

	private void Awake()
	{
		if (_instance != null)
		{
			Destroy(this);
			return;
		}

		_instance = this;
	}

	public void OnPressA()
	{
		m_pressA = true;
		Vibration.Vibrate(30);
	}
	public void OnPressB()
	{
		m_pressB = true;
		Vibration.Vibrate(30);
	}
	public void OnPressUp()
	{
		m_pressUp = true;
		Vibration.Vibrate(30);
	}
	public void OnPressDown()
	{
		m_pressDown = true;
		Vibration.Vibrate(30);
	}
	public void OnPressLeft()
	{
		m_pressLeft = true;
		Vibration.Vibrate(30);
	}
	public void OnPressRight()
	{
		m_pressRight = true;
		Vibration.Vibrate(30);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Z))
		{
			OnPressA();
		}
		if (Input.GetKeyDown(KeyCode.X))
		{
			OnPressB();
		}
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			OnPressUp();
		}
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			OnPressDown();
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			OnPressLeft();
		}
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			OnPressRight();
		}
	}

	private void LateUpdate()
	{
		m_pressA = false;
		m_pressB = false;
		m_pressUp = false;
		m_pressDown = false;
		m_pressLeft = false;
		m_pressRight = false;
	}
}
