/*
 * Keeps the main camera's orthographic size at half the screen height times units per pixel,
 * reapplied every frame, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PixelPerfectCamera : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField] float m_unitsPerPixel = 1f;
    [SerializeField] int m_screenHeight = 144;
    #endregion

    #region Private Methods
    void Awake()
    {

        // With the defaults of 144 and 1, the size is 72, so the view is 144 units tall.
        Camera.main.orthographicSize = (m_screenHeight / 2f) * m_unitsPerPixel;
    }

    void Update()
    {
        Camera.main.orthographicSize = (m_screenHeight / 2f) * m_unitsPerPixel;
    }
    #endregion
}
