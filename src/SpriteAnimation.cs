/*
 * Steps a SpriteRenderer through a frame array at a fixed interval, after an optional start delay,
 * either looping or stopping on the last frame. The coroutine starts on enable and stops on
 * disable, so re-enabling restarts from index 0; CurrentFrame exposes the index for other
 * components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteAnimation : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField] private float m_delay;
    [SerializeField] private float m_frameTime = 1f;
    [SerializeField] private bool m_loop = true;
    [SerializeField] private Sprite[] m_frames;

#endregion
#region Private Fields

    int m_frame;
    private SpriteRenderer m_renderer;

    #endregion

    #region Public Properties
    public int CurrentFrame
    {
        get { return m_frame; }
    }
    #endregion
    #region Private Methods
    void Awake()
    {
        m_renderer = GetComponent<SpriteRenderer>();
    }
    void OnEnable()
    {
        StartCoroutine(Animate());
    }
    void OnDisable()
    {
        StopAllCoroutines();
    }
    private IEnumerator Animate()
    {
        if(m_delay > 0)
        {
            yield return new WaitForSeconds(m_delay);
        }
        m_frame = 0;
        while (true)
        {
            // Without looping, with 3 frames this breaks once the index is 2, leaving the last
            // sprite shown.
            if (!m_loop && m_frame + 1 >= m_frames.Length) break;
            yield return new WaitForSeconds(m_frameTime);
            // Modulo wraps to 0 when looping; index 0's sprite is only assigned on a wrap, so
            // until then the renderer shows its existing sprite.
            m_frame = (m_frame + 1) % m_frames.Length;
            m_renderer.sprite = m_frames[m_frame];
        }
    }
    #endregion
}
