/*
 * Plays the attached AudioSource once, on the first frame the sibling SpriteAnimation's current
 * frame reaches or passes the set index.
 */
using UnityEngine;

public class PlaySoundOnFrame : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField]
    int m_frame;
    #endregion

    #region Private Fields
    SpriteAnimation m_animation;
    AudioSource m_audio;
    bool m_played;
    #endregion

    #region Private Methods
    void Awake()
    {
        m_animation = GetComponent<SpriteAnimation>();
        m_audio = GetComponent<AudioSource>();
    }
    void Update()
    {
        if (m_animation.CurrentFrame >= m_frame && !m_played)
        {
            // Set before playing, and never cleared, so later frames at or past the index don't
            // restart the sound.
            m_played = true;
            m_audio.Play();
        }
    }
    #endregion
}
