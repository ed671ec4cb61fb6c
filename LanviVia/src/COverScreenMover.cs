/*
 * Slides a GameObject horizontally across the current orthographic camera's view, from just beyond
 * one side to just beyond the other, then parks it at a distant point. StartMoving computes both
 * endpoints from the view bounds, sets progress to 1 and hides the HUD cursor. Update lowers
 * progress each frame and interpolates, and StopMoving, called automatically at 0, parks the
 * object and restores the cursor.
 */
using LanviVia;
using UnityEngine;

public class COverScreenMover : MonoBehaviour
{
    /// <summary>
    /// Parking coordinate used on all three axes whenever the object is not moving.
    /// </summary>
    private const float m_fMaxValidFloat = 50000f;

    public float m_fSpeedFactor = 1f;

    private Vector3 m_vStartPos = new Vector3(m_fMaxValidFloat, m_fMaxValidFloat, m_fMaxValidFloat);
    private Vector3 m_vEndPos = new Vector3(m_fMaxValidFloat, m_fMaxValidFloat, m_fMaxValidFloat);
    public GameObject m_MovingObject;

    public float m_ObjectWidth;
    public float m_OffsetY;
    /// <summary>
    /// Counts down from 1 to 0; any value above 0 means a pass is running.
    /// </summary>
    private float m_fProgress;

    public void Awake()
    {
        if (m_MovingObject != null)
        {
            m_MovingObject.transform.position = m_vStartPos;
        }
    }

    public void StartMoving()
    {
        Camera _cam = null;
        if (CLocationManager.Instance != null)
        {
            // The current location's camera is preferred; Camera.current is only the fallback when
            // no location manager exists.
            _cam = CLocationManager.Instance.GetCurLocationCamUnityComponent();    
        }
        else
        {
            _cam = Camera.current;
        }

        if (_cam == null)
        {
            CDralaviaDebug.LogError("CAM IS NULL");
        }

        if (m_MovingObject != null && _cam != null)
        {
            Bounds _bounds;
            if (COrthoFrustumCalculator.CalcViewOrthoCamBounds(_cam, out _bounds))
            {
                CDralaviaDebug.LogError("EXTENDS: " + _bounds.extents);
                // Example: camera at (0,0,-10), extents.x 10, width 2 and offsetY 1 give start
                // (-12,1,-5) and end (12,1,-5); both sit 5 units further along z than the camera.
                m_vStartPos = _cam.transform.position - new Vector3(_bounds.extents.x + m_ObjectWidth, -m_OffsetY, -5);
                m_vEndPos = _cam.transform.position + new Vector3(_bounds.extents.x + m_ObjectWidth, m_OffsetY, 5);

                m_MovingObject.transform.position = m_vStartPos;
                if (CGameManager.Instance != null)
                {
                    CGameManager.Instance.GetHudCursor().EnableCursor(false, false);    
                }
                
                m_fProgress = 1f;
            }
            else
            {
                CDralaviaDebug.LogError("BOUND CALC FAILED");
                m_fProgress = 0f;
            }
        }
        else
        {
            m_fProgress = 0f;
        }
    }

    public void StopMoving()
    {
        m_vStartPos = new Vector3(m_fMaxValidFloat, m_fMaxValidFloat, m_fMaxValidFloat);
        m_vEndPos = new Vector3(m_fMaxValidFloat, m_fMaxValidFloat, m_fMaxValidFloat);
        if (m_MovingObject != null)
        {
            m_MovingObject.transform.position = m_vStartPos;
        }
        if (CGameManager.Instance != null)
        {
            CGameManager.Instance.GetHudCursor().EnableCursor(true, true);    
        }
        
        m_fProgress = 0f;
    }

    public bool IsMoving()
    {
        if (m_MovingObject == null) return false;
        return m_fProgress > 0f;
    }

    public void Update()
    {
        if (IsMoving())
        {
            // Progress drops by deltaTime*m_fSpeedFactor per frame, so a pass lasts
            // 1/m_fSpeedFactor seconds; because it falls from 1, Lerp places the object near
            // m_vEndPos first and finishes at m_vStartPos.
            m_fProgress = Mathf.Clamp(m_fProgress - (Time.deltaTime*m_fSpeedFactor), 0, 1);
            m_MovingObject.transform.position = Vector3.Lerp(m_vStartPos, m_vEndPos, m_fProgress);
            if (m_fProgress <= 0f)
            {
                StopMoving();
            }
        }
    }
}
