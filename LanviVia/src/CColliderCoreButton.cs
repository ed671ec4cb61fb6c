using UnityEngine;

/// <summary>
/// Quit button: shows the pressed object while the pointer is over the collider, and quits the app
/// once a press that started over it is released.
/// </summary>
public class CColliderCoreButton : MonoBehaviour {
	public GameObject m_ObjectNormal;		// Object if not touched
	public GameObject m_ObjectPressed;		// Object if touched
	public Collider2D m_Collider;			// Collider of button
	public Camera m_Camera;					// Camera from which to check if hit

	// Not visible in inspector
	private bool m_bEnabled;				// Button enabled
	private bool m_bIsClicked = false;

	// Use this for initialization
	public void Awake () {
		if (m_ObjectNormal != null) {
			m_ObjectNormal.SetActive(false);
		}
		if (m_ObjectPressed != null) {
			m_ObjectPressed.SetActive(false);
		}
	}
	
	// Update is called once per frame
	public void Update () {
		// Does nothing until Enable(true) is called, because m_bEnabled starts false.
		if (m_Collider == null || m_Camera == null || !m_bEnabled) {
			return;
		}

		// Starts from the latched press, so the pressed look stays while the mouse is held even
		// after the pointer leaves the collider.
		bool bClicked = m_bIsClicked;

		Ray r = m_Camera.ScreenPointToRay(Input.mousePosition);
		// Tests the collider's bounding box, not its exact shape, so the corners of a rotated or
		// round collider also count as hits.
		if (m_Collider.bounds.IntersectRay(r)) {
			bClicked = true;			
		}
		
		// Set visibility
		if (m_ObjectNormal != null) {
			m_ObjectNormal.SetActive(!bClicked);
		}
		if (m_ObjectPressed != null) {
			m_ObjectPressed.SetActive(bClicked);
		}

		// Quits on release wherever the pointer is, once a press has been latched.
		if (m_bIsClicked && !Input.GetMouseButton(0)) {
			m_bIsClicked = false;
			Application.Quit();
		}

		if (Input.GetKeyUp(KeyCode.Escape)) {
			Application.Quit();
		}

		// Latches only on the frame the button goes down over the collider, so dragging onto it
		// while already held does not count.
		if (bClicked && Input.GetMouseButtonDown(0) && !m_bIsClicked) {
			m_bIsClicked = true;			
		}

	}

	/// <summary>
	/// Disabling hides both objects; enabling shows only the normal one.
	/// </summary>
	public void Enable(bool _bEnable) {
		m_bEnabled = _bEnable;

		// Set visibility
		if (m_ObjectNormal != null) {
			m_ObjectNormal.SetActive(_bEnable);
		}
		if (m_ObjectPressed != null) {
			m_ObjectPressed.SetActive(false);
		}
	}
}
