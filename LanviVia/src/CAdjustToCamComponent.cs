/*
 * Moves a target object to the point under the mouse on this object's collider. Update does
 * nothing until a target, a collider, a camera and SetActive(true) are all present, and Awake
 * starts it inactive.
 */
using UnityEngine;

[AddComponentMenu("Helper/AdjustToCam")]
public class CAdjustToCamComponent : MonoBehaviour
{
    public GameObject m_MoveObject = null;
    public Camera m_Camera = null;

    private bool m_bActive;

    public void Awake()
    {
        SetActive(false);
    }

    public void SetVisible(bool bVis)
    {
        gameObject.SetActiveRecursively(bVis);
    }

    public void SetActive(bool bActive)
    {
        m_bActive = bActive;
    }

    public void Update()
    {
        if (!m_MoveObject)
        {
            return;
        }

        if (!GetComponent<Collider>())
        {
            return;
        }

        if (!m_Camera)
        {
            return;
        }

        if (!m_bActive)
        {
            return;
        }

        Ray r = m_Camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit rh;
        // Only this object's own collider is tested, up to 10 units along the ray. A miss leaves
        // the target where it was.
        if (GetComponent<Collider>().Raycast(r, out rh, 10F))
        {
            m_MoveObject.transform.position = rh.point;
        }
    }
}
