using UnityEngine;

/// <summary>
/// The 2D scene camera: sits on the main camera and follows its target position, which scrolling
/// input moves.
/// </summary>
public class CCamera2D : MonoBehaviour
{
	/// <summary>
	/// The Unity camera the 2D camera sits on.
	/// </summary>
	public static Camera m_instanceUnityCamera;

	/// <summary>
	/// Height of the camera above the 2D plane.
	/// </summary>
	public static float m_fPositionDim3_Y;

	private static CCamera2D s_Instance;

	public static CCamera2D Instance
	{
		get { return s_Instance; }
	}

	protected Camera m_Camera;
	protected Vector2 m_vPosition;
	private Vector2 m_vPositionTarget;

	/// <summary>
	/// The main camera, created as an orthographic one if there is none.
	/// </summary>
	public static void InitCamera(out Camera _Camera)
	{
		_Camera = CUnityUtils.CreateOrthoMainCamera("Camera2D", CGlobalsBase.TargetOrthoSize, CGlobalsBase.CameraDepthGame);
	}

	public float OrthoSize
	{
		get { return m_Camera.orthographicSize; }
	}

	/// <summary>
	/// Where the camera is going.
	/// </summary>
	public Vector2 PositionTargetValue
	{
		get { return m_vPositionTarget; }
	}

	protected virtual void Awake()
	{
		s_Instance = this;
		m_Camera = GetComponent<Camera>();
		m_vPosition = transform.position;
		m_vPositionTarget = m_vPosition;
	}

	/// <summary>
	/// Puts the camera at once to the position.
	/// </summary>
	public void SetCameraPosition(Vector2 _Position)
	{
		m_vPositionTarget = _Position;
		m_vPosition = _Position;
		ApplyPosition();
	}

	/// <summary>
	/// Scrolling drags the view: the camera target moves against the scroll.
	/// </summary>
	protected virtual void CalcScrollingCameraPosition(Vector2 _positionDiff)
	{
		m_vPositionTarget -= _positionDiff;
	}

	/// <summary>
	/// Moves the camera on towards its target; the plain camera gets there at once.
	/// </summary>
	protected virtual void MoveToTarget()
	{
		m_vPosition = m_vPositionTarget;
	}

	protected virtual void Update()
	{
		if (CInputManager.Instance != null && CInputManager.Instance.ActivatedScrolling)
		{
			// input delta in world units: the same drag moves further when zoomed out
			CalcScrollingCameraPosition(CInputManager.Instance.CurrentScrollDeltaPosition * (OrthoSize / 100.0f));
		}
		MoveToTarget();
		ApplyPosition();
	}

	private void ApplyPosition()
	{
		transform.position = new Vector3(m_vPosition.x, m_vPosition.y, transform.position.z);
	}
}
