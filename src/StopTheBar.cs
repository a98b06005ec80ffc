/*
 * A timing mini-game: the bone slides from x -60 to 60 over the time limit, and pressing A ends
 * the game at once, winning only if x is strictly between 31 and 45. If time runs out with no
 * press, the coroutine ends with m_win still false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StopTheBar : MiniGame
{
    [SerializeField]
    Transform m_bone;

    public override IEnumerator PlayMiniGame(float timeLimit)
{
        m_win = false;
        m_progress = 1;
        print("STOP THE BONE");
        float startTime = Time.unscaledTime;
        while (Time.unscaledTime - startTime < timeLimit)
        {
            m_progress = 0;
            Vector3 position = m_bone.position;
            // Whole x values; at half the time limit x is 0.
            position.x = Mathf.RoundToInt(Mathf.Lerp(-60f, 60f, (Time.unscaledTime - startTime) / timeLimit));
            m_bone.position = position;
            if (GameBoyInput.PressA)
            {
                // Strict bounds on whole values mean x of 32 through 44 wins.
                if (position.x>31 && position.x < 45)
                {
                    print("BONE IS STOPPED");
                    m_win = true;
                    m_progress = 0;
                    yield break;
                }
                else
                {
                    print("NOT RIGHT AREA");
                    m_win = false;
                    yield break;
                }
            }
            yield return null;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Update()
    {
        base.Update();
    }
}
