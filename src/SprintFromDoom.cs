/*
 * A mini-game where the player escapes a lowering crusher by pressing Left and Right in turn.
 * PlayMiniGame runs as a coroutine on unscaled time: each accepted press scores a point, swaps the
 * snail sprite, arrow hint and sound, and moves the snail one unit left, while the crusher sinks
 * from y 120 to 68 over the time limit. When time is up, ten or more points make the crusher rise
 * and the snail sprint off; fewer make it drop and crush the snail. Only after that animation does
 * it set m_win and zero m_progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SprintFromDoom : MiniGame
{
    #region Serialized Fields
    [SerializeField] Sprite m_snailSprite1;
    [SerializeField] Sprite m_snailSprite2;
    [SerializeField] Sprite m_snailSprint1;
    [SerializeField] Sprite m_snailSprint2;
    [SerializeField] Sprite m_snailCrushed;
    [SerializeField] GameObject m_snail;
    [SerializeField] Transform m_Crusher;
    [SerializeField] AudioClip m_snailLeft;
    [SerializeField] AudioClip m_snailRight;
    #endregion
    #region Arrow Direction
    private SpriteRenderer m_Snailrenderer;
    #region Triangle
    [SerializeField] Sprite m_leftArrow;
    [SerializeField] Sprite m_rightArrow;
    [SerializeField] SpriteRenderer m_arrowRenderer;
    #endregion
    #region AudioSource
    AudioSource m_audio;
    #endregion

    #endregion
    
    #region Public Methods
    public override IEnumerator PlayMiniGame(float timeLimit)
    {
        // Progress counts down from 1 toward 0 as time passes, so at half the limit it reads 0.5.
        m_progress = 1;
        m_snail.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
        print("SPRINT!");
        // Ten accepted presses are needed; since they must alternate, that is five Rights and five
        // Lefts.
        int goalPoints = 10;
        int currentPoints = 0;
        float startTime = Time.unscaledTime;
        // True when the next accepted press must be Left; starting false makes the first required
        // press Right, which matches the right arrow shown below.
        bool leftClick = false;
        m_Snailrenderer.sprite = m_snailSprite1;
        m_arrowRenderer.sprite = m_rightArrow;
        while (Time.unscaledTime - startTime < timeLimit )
        {
            m_progress = 1 - (((Time.unscaledTime - startTime) / timeLimit));
            // CRUSHER LERPING
            Vector3 crushPos = m_Crusher.position;
            // Rounded to whole units; with a 4 second limit, at 2 seconds y is Lerp(120, 68, 0.5)
            // = 94.
            crushPos.y = Mathf.RoundToInt(Mathf.Lerp(120, 68, (Time.unscaledTime - startTime) / timeLimit));
            m_Crusher.position = crushPos;
            Vector3 pos = m_snail.transform.position;
            if (GameBoyInput.PressLeft && leftClick)
            {
                currentPoints += 1;
                leftClick = !leftClick;
                m_Snailrenderer.sprite = m_snailSprite1;
                // Both branches step the snail left, so it moves one unit left per accepted press
                // whichever key was pressed.
                pos.x -= 1;
                m_snail.transform.position = pos;
                m_arrowRenderer.sprite = m_rightArrow;
                m_audio.clip = m_snailLeft;
                m_audio.Play();
            }
            if (GameBoyInput.PressRight && !leftClick)
            {
                currentPoints += 1;
                leftClick = !leftClick;
                m_Snailrenderer.sprite = m_snailSprite2;
                pos.x -= 1;
                m_snail.transform.position = pos;
                m_arrowRenderer.sprite = m_leftArrow;
                m_audio.clip = m_snailRight;
                m_audio.Play();
            }
                yield return null;
        }
        float afterTime = Time.unscaledTime;
        // CRUSHER GOES DOWN:
        if (currentPoints < goalPoints)
        {
            // The lerp divides by 0.2 while the loop runs 0.4 seconds; Mathf.Lerp clamps its
            // factor, so the crusher reaches y 55 at 0.2 seconds and holds there.
            while (Time.unscaledTime - afterTime < .4)
            {
                Vector3 cPos = m_Crusher.position;
                cPos.y = Mathf.Lerp(68, 55, ((Time.unscaledTime - afterTime)) / .2f);
                m_Crusher.position = cPos;
                m_Snailrenderer.sprite = m_snailCrushed;
                yield return null;
            }
        }
        // CRUSHER GOES UP: 
        else if(currentPoints >= goalPoints)
        {
            while (Time.unscaledTime - afterTime < .4 )
            {
                Vector3 cPos = m_Crusher.position;
                cPos.y = Mathf.Lerp(68, 150, ((Time.unscaledTime - afterTime)) / .2f);
                m_Crusher.position = cPos;
                Vector3 pos = m_snail.transform.position;
                // Moves four units each frame, so how far the snail runs depends on the frame
                // rate.
                pos.x -= 4;
                m_snail.transform.position = pos;
                // Elapsed tenths of a second, rounded, pick the sprite: 0.04 gives 0, even, so
                // Sprint1; 0.14 gives 1, odd, so Sprint2.
                if (Mathf.Round((Time.unscaledTime - afterTime) * 10) % 2 == 0)
                {
                    m_Snailrenderer.sprite = m_snailSprint1;
                }
                else
                {
                    m_Snailrenderer.sprite = m_snailSprint2;
                }
                yield return null;
            }
        }
        if (currentPoints >= goalPoints)
        {
            m_win = true;
            print("RAN AWAY!");
        }
        else
        {
            m_win = false;
            print("DIDN'T MAKE IT");
        }
        m_progress = 0;
    }
    #endregion

    #region Private Methods
    protected override void Awake()
    {
        // The snail and its SpriteRenderer are fetched before base.Awake runs.
        m_Snailrenderer = m_snail.GetComponent<SpriteRenderer>();
        m_audio = this.GetComponent<AudioSource>();
        base.Awake();
    }

    /// <summary>
    /// Empty and without a base call, so none of MiniGame's Update runs for this game.
    /// </summary>
    protected override void Update()
    { 
        
    }
    #endregion
}
