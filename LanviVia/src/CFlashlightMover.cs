/*
 * Keeps this object 30 units in front of a camera, along the ray through the cursor, raised by
 * m_fMobileHeightOffset on the world Y axis. The camera is the location manager's current camera
 * when that manager exists, otherwise Camera.current. The cursor is the game manager's HUD cursor
 * position when that manager exists, otherwise the mouse.
 */
using UnityEngine;
using LanviVia;

public class CFlashlightMover : MonoBehaviour
{
    public float m_fMobileHeightOffset;

    public void Awake()
    {
    }

    public void Update()
    {
        Camera myCam = null;

        if (CLocationManager.Instance != null)
        {
            myCam = CLocationManager.Instance.GetCurLocationCamUnityComponent();
        }
        else
        {
            myCam = Camera.current;
        }

        if (myCam != null)
        {
            Vector3 mobileModeHeightOffset = Vector3.zero;

            mobileModeHeightOffset.y = m_fMobileHeightOffset;

            if (CGameManager.Instance != null)
            {
                Ray r = myCam.ScreenPointToRay(CGameManager.Instance.GetHudCursor().InputHelper.GetInputPosition());
                // Example: a ray from origin (0,0,0) with direction (0,0,1) and an offset of 2
                // places the object at (0,2,30).
                transform.gameObject.transform.position = r.origin + r.direction * 30F + mobileModeHeightOffset;
            }
            else
            {
                Ray r = myCam.ScreenPointToRay(Input.mousePosition);
                transform.gameObject.transform.position = r.origin + r.direction * 30F + mobileModeHeightOffset;
            }
        }
    }
}
