/*
 * Shows a number as two digit sprites, with the ones digit in the first renderer and the tens
 * digit in the second: 47 shows 7 and 4, and 123 wraps to 3 and 2. m_numbers is indexed by digit.
 */
using UnityEngine;

public class CounterScript : MonoBehaviour
{
    [SerializeField]
    private Sprite[] m_numbers;

    [SerializeField]
    private SpriteRenderer m_firstRenderer;
    [SerializeField]
    private SpriteRenderer m_secondRenderer;

    public void setNumber(int number)
    {
        if (number != 0)
        {
            m_firstRenderer.sprite = m_numbers[number % 10];
            m_secondRenderer.sprite = m_numbers[(number / 10) % 10];
        }
        else
        {
            m_firstRenderer.sprite = m_numbers[0];
            m_secondRenderer.sprite = m_numbers[0];
        }
    }
}
