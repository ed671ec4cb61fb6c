/*
 * A MonoBehaviour base for scene elements that have a rectangular size and a horizontal and
 * vertical alignment around their pivot. Setting Size calls the OnResize hook, and setting either
 * alignment calls UpdateVertices, so subclasses can rebuild meshes or colliders. Unity's Update is
 * routed to the overridable OnUpdate. In the editor, gizmo callbacks outline the aligned
 * rectangle: red while the object is selected, and green at other times when bShowGizmo is set.
 */
using UnityEngine;

[System.Serializable]
public class CInsceneObject : MonoBehaviour
{
	[SerializeField]
	public Vector2 m_vSize = new Vector2( 100.0f, 100.0f );
	
	public enum EAlignH
	{
		Left = 0,
		Center,
		Right
	};
	[SerializeField]
	private EAlignH m_eAlignH = EAlignH.Center;
	
	public enum EAlignV
	{
		Top = 0,
		Center,
		Bottom
	};
	[SerializeField]
	private EAlignV m_eAlignV = EAlignV.Center;

	/// <summary>
	/// Not serialized, so this starts false on every load and can only be switched on from code.
	/// </summary>
	[System.NonSerialized]
	public bool bShowGizmo = false;

	public virtual Vector2 Size
	{
		get
		{
			return m_vSize;
		}
		// Only Size triggers OnResize; the alignment setters call UpdateVertices instead.
		set
		{
			m_vSize = value;
			OnResize();
		}
	}
	public virtual EAlignV AlignV
	{
		get
		{
			return m_eAlignV;
		}
		set
		{
			m_eAlignV = value;
			UpdateVertices();
		}
	}
	public virtual EAlignH AlignH
	{
		get
		{
			return m_eAlignH;
		}
		set
		{
			m_eAlignH = value;
			UpdateVertices();
		}
	}
	/// <summary>
	/// Gives the offset from the pivot to the rectangle's centre. With Size (100, 100), Left gives
	/// x = 50, so the box lies to the right of the pivot, and Top gives y = -50, so it hangs below.
	/// Center leaves an axis at 0.
	/// </summary>
	public virtual Vector3 GetRelativeAnchor()
	{
		float x = 0;
		float y = 0;
		
		switch(m_eAlignH)
		{
		case EAlignH.Left:
			x = Size.x * 0.5f;
			break;
		case EAlignH.Right:
			x = Size.x * -0.5f;
			break;
		}
		
		switch(m_eAlignV)
		{
		case EAlignV.Top:
			y = Size.y * -0.5f;
			break;
		case EAlignV.Bottom:
			y = Size.y * 0.5f;
			break;
		}
		
		return new Vector3( x, y, 0.0f );
	}

	public void Update()
	{
		OnUpdate();
	}
	
	public virtual void OnUpdate ()
	{	
	}
	
	public virtual void UpdateVertices()
	{
	}

	/// <summary>
	/// Calls OnResize once at start, so a subclass builds from the serialized size even when the
	/// Size setter is never used.
	/// </summary>
	public virtual void Start ()
	{
		OnResize();
	}

	protected virtual void OnResize()//override to do extra things like updating meshes or collider
	{
	}

	
	private void OnDrawGizmosSelected()
	{
		DrawElementGizmos(Color.red);
	}
	private void OnDrawGizmos()
	{
		if(bShowGizmo)
			DrawElementGizmos(Color.green);
	}
	protected void DrawElementGizmos( Color _GizmoColor )
	{
	// draw only in editor
	if( CDralaviaAppInfo.IsInEditor() )
	{
		// Draws nothing only when both dimensions are zero or negative.
		if(Size.x > 0.0f || Size.y > 0.0f )
		{
			Vector3[] vVertex = new Vector3[4];
			
			Vector3 vSize = Size;
			// The y axis is flipped so that the start point is the top-left corner. With Size
			// (100, 100) and centre alignment, the corners are (-50, 50), (50, 50), (50, -50) and
			// (-50, -50), each transformed into world space.
			vSize.y = -vSize.y;
			
			Vector3 vAnchor = GetRelativeAnchor();

			Vector3 vStartPos = vAnchor;
			vStartPos = vStartPos - (vSize * 0.5f);
			
			
			vVertex[0] = transform.TransformPoint( vStartPos );
			vVertex[1] = transform.TransformPoint( vStartPos + new Vector3( vSize.x, 0.0f, 0.0f ));
			vVertex[2] = transform.TransformPoint( vStartPos + vSize );
			vVertex[3] = transform.TransformPoint( vStartPos + new Vector3( 0.0f, vSize.y, 0.0f ));

			Color saveColor = Gizmos.color;
			
			Gizmos.color = _GizmoColor;
			Gizmos.DrawLine( vVertex[0], vVertex[1]);
			Gizmos.DrawLine( vVertex[1], vVertex[2] );
			Gizmos.DrawLine( vVertex[2], vVertex[3] );
			Gizmos.DrawLine( vVertex[3], vVertex[0] );
			Gizmos.color = saveColor;
			
			// This comes after the colour is restored, so the pivot sphere of radius 3 uses the
			// previous gizmo colour, not _GizmoColor.
			Gizmos.DrawSphere(transform.TransformPoint( 0.0f, 0.0f, 0.0f ), 3.0f );
		}
	}
	}

	public virtual void SetActive( bool bActive )
	{
		gameObject.SetActiveRecursively( bActive );
	}
}
