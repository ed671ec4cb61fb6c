/*
 * Drives an orthographic camera by two normalized values: a scroll factor in [-1,1] per axis and a
 * zoom factor in [0,1] that maps onto the orthographic size range. Start records the camera's base
 * position. Each Update turns the current factors into an orthographic size and a position offset
 * from that base. The Set methods jump at once, and the SetDst methods start a one-second eased
 * move from the current value. Scroll y is stored inverted, so callers pass y the other way round.
 */
using UnityEngine;


/// <summary>
/// This Component can be assigned to cameras with orthographic projection to
/// gain scrollable/pinch zoomable cameras. Zoom factors are clamped to range
/// [0,0;1,0], scroll factors to range [-1,0;1,0]
/// </summary>
public class CScrollZoomCameraOrtho : MonoBehaviour 
{
	private Vector3 m_vPos = new Vector3();
	private Vector3 m_vDir = new Vector3();
	private Vector3 m_vUp = new Vector3();
	private Vector3 m_vRight = new Vector3();

	/// <summary>
	/// Largest world offset per axis from the base position, recalculated every frame from the
	/// visible area; scroll factor 1 uses all of it.
	/// </summary>
	public Vector2 m_vMaxScrollValues = new Vector2(0.0f, 0.0f);
	public Vector2 m_vCurScroll = new Vector2(0.0f, 0.0f);
	public float m_fCurZoom = 1.0f;
	public Vector2 m_vDstScroll = new Vector2(0.0f, 0.0f);
	public float m_fDstZoom = 1.0f;
	public Vector2 m_vStartScroll = new Vector2(0.0f, 0.0f);
	public float m_fStartZoom = 1.0f;
	/// <summary>
	/// Time.time when the current zoom and scroll moves began; both moves last one second.
	/// </summary>
	public float m_fStartZTime = 0.0f;
	public float m_fStartVTime = 0.0f;

	/// <summary>
	/// max size of camera area that is visible. Translation in world space coordinates.
	/// </summary>
	[SerializeField]
	public Vector2 m_fRectSize = new Vector2(1152.0f,576.0f);
	/// <summary>
	/// should be a range of [16.0f 1024.0f]
	/// </summary>
	[SerializeField]
	public Vector2 m_fMinMaxOrtho = new Vector2( 160.0f, 320.0f );

	private Camera m_Camera;

	public Camera Camera
	{
		get
		{
			return GetComponent<Camera>();
		}
	}

	/// <summary>
	/// Orthographic size that fits the rect, raised if the screen is wider. Example: rect 1152x576
	/// with aspect 2 gives 1152, not above 1152, so 288; a screen width of 1920 exceeds
	/// 288*2*2=1152, so the result becomes 1920/2/2=480.
	/// </summary>
	public int CalcMaxOrtho
	{
		get
		{
			if( Camera != null )
			{
				float tmpDif = m_fRectSize.y * Camera.aspect;
				float ret = 0;
				if( tmpDif > m_fRectSize.x )
				{
					ret = m_fRectSize.x / Camera.aspect / 2.0f;
				}
				else
				{
					ret = m_fRectSize.y / 2.0f;
				}

				if( Screen.width > ret*2.0f * Camera.aspect )
				{
					ret = Screen.width / Camera.aspect / 2.0f;
				}

				return (int)ret;
			}
			else
			{
				return 0;
			}
		}
	}

	public Vector3 InitialPos
	{
		get
		{
            return m_vPos;
		}
	}

	/// <summary>
	/// The cached camera stays null when there is no camera or it is not orthographic, and Update
	/// then does nothing.
	/// </summary>
	void Start()
	{
		m_Camera = Camera;

		CDralaviaDebug.Assert( m_Camera != null, "Object Has no camera in " + this.name );
		if( m_Camera == null )
		{
			return;
		}
		if( m_Camera.orthographic == false )
		{
			CDralaviaDebug.Assert( m_Camera.orthographic == false, "Objects Camera is not a Orthographic camera in " + this.name );
			m_Camera = null;
			return;
		}
		
		// init cam params
		if( m_Camera != null )
		{
			// Zoom 1 maps to the largest orthographic size, the widest view.
			m_Camera.orthographicSize = m_fMinMaxOrtho.y;
			m_fCurZoom = 1.0f;
		}
		
		// init start pos, only accept orthgraphic projection with rotation 0.0f
		if( m_Camera != null ){
			// Base position that every scroll offset is added to.
			m_vPos = m_Camera.transform.position;
			m_vDir = m_Camera.transform.forward;
			m_vUp = m_Camera.transform.up;
			m_vRight = m_Camera.transform.right;
		}
	}


	void Update()
	{
		if( m_Camera == null )
		{
			return;
		}


		// calc CCamera variables
		m_Camera.orthographicSize = m_fMinMaxOrtho.x + m_fCurZoom * (m_fMinMaxOrtho.y-m_fMinMaxOrtho.x);
		
		// Example with defaults and aspect 1.5 at zoom 1: size 320, height 640 and width 960, so
		// the maximum scroll is (1152-960)/2=96 in x and (576-640)/2=-32 in y, which is clamped to
		// 0, so there is no vertical scroll.
		float diffY = m_Camera.orthographicSize * 2.0f;
		float diffX = diffY * m_Camera.aspect;
		
		m_vMaxScrollValues = new Vector2((m_fRectSize.x-diffX)/2.0f, (m_fRectSize.y-diffY)/2.0f);
		if( m_vMaxScrollValues.x < 0.0f )
		{
			m_vMaxScrollValues.x = 0.0f;
		}
		if( m_vMaxScrollValues.y < 0.0f )
		{
			m_vMaxScrollValues.y = 0.0f;
		}

		float currentTimeV = (Time.time - m_fStartVTime)/1.0f;
		// SmoothStep clamps its input, so after one second the value rests exactly at the
		// destination; applying it twice makes the ease steeper.
		m_vCurScroll = Vector2.Lerp( m_vStartScroll, m_vDstScroll, Mathf.SmoothStep(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, currentTimeV)));
		
		float currentTimeZ = (Time.time - m_fStartZTime)/1.0f;
		m_fCurZoom = Mathf.Lerp( m_fStartZoom, m_fDstZoom, Mathf.SmoothStep(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, currentTimeZ)));
		
		
		// calc CCamera postition
		Vector3 vPos = m_vPos;
		
		// Scroll factors scale the maximum offsets, so factor -1 or 1 puts the view edge on the
		// rect edge.
		vPos += m_Camera.transform.right * m_vCurScroll.x * m_vMaxScrollValues.x;
		vPos += m_Camera.transform.up * m_vCurScroll.y * m_vMaxScrollValues.y;
		
		m_Camera.transform.position = vPos;
	}

	/// <summary>
	/// Start and destination are set to the same value, so the interpolation in Update yields this
	/// value whatever the elapsed time; a start time of 0 also ends the move for IsAnimating.
	/// </summary>
	public void SetScrollFactor( Vector2 vScroll )
	{
		m_vCurScroll.x = Mathf.Clamp( vScroll.x, -1.0f, 1.0f );
        // Y is flipped on entry, so a positive input moves the camera down.
        m_vCurScroll.y = Mathf.Clamp(vScroll.y * -1.0f, -1.0f, 1.0f);

		m_vStartScroll = m_vCurScroll;
		m_vDstScroll = m_vCurScroll;
		m_fStartVTime = 0.0f;
	}

    public void IncreaseScrollFactor(Vector2 vScrollDelta)
    {
        // Flips the stored y back to caller orientation before adding. Example: stored y -0.5 plus
        // delta y 0.25 gives input 0.75, stored as -0.75.
        SetScrollFactor(new Vector2( m_vCurScroll.x, -m_vCurScroll.y) + vScrollDelta);
    }

	public void SetZoomFactor( float fZoom )
	{
		m_fCurZoom = Mathf.Clamp( fZoom, 0.0f, 1.0f );

		m_fStartZoom = m_fCurZoom;
		m_fDstZoom = m_fCurZoom;
		m_fStartZTime = 0.0f;
	}

    public void IncreaseZoomFactor(float _fZoomDelta)
    {
        SetZoomFactor(m_fCurZoom + _fZoomDelta);
    }

	/// <summary>
	/// Starts from the current scroll, so calling it again during a move continues smoothly from
	/// where the camera is.
	/// </summary>
	public void SetDstScrollFactor( Vector2 vScroll )
	{
		m_vDstScroll.x = Mathf.Clamp( vScroll.x, -1.0f, 1.0f );
        m_vDstScroll.y = Mathf.Clamp(vScroll.y * -1.0f, -1.0f, 1.0f);

		m_vStartScroll = m_vCurScroll;
		m_fStartVTime = Time.time;
	}

	public void SetDstZoomFactor( float fZoom )
	{
		m_fDstZoom = Mathf.Clamp( fZoom, 0.0f, 1.0f );

		m_fStartZoom = m_fCurZoom;
		m_fStartZTime = Time.time;
	}

    public void IncreaseDstZoomFactor( float _deltaZoom )
    {
        SetDstZoomFactor( m_fDstZoom + _deltaZoom );
    }

	/// <summary>
	/// True for one second after the last SetDst call on either axis.
	/// </summary>
	public bool IsAnimating()
	{
		float currentTimeV = (Time.time - m_fStartVTime)/1.0f;
		float currentTimeZ = (Time.time - m_fStartZTime)/1.0f;

		if(currentTimeV < 1.0f || currentTimeZ < 1.0f )
		{
			return true;
		}
		return false;
	}
}
