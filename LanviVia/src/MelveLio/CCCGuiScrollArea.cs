using UnityEngine;

namespace MelveLio
{
	/// <summary>
	/// A GUI area that the player pans by dragging with the mouse while scrolling is enabled. It
	/// moves at most m_vMaxScroll away from where it started.
	/// </summary>
	[dralaviaCreateWrapper]
	public class CCCGuiScrollArea : CGuiElement
	{
		public Vector2 m_vMaxScroll = new Vector2(100.0f, 100.0f);

		private bool m_bScrollEnabled = false;
		private bool m_bDragging = false;
		private Vector3 m_vStartPos;
		private Vector3 m_vLastMousePos;

		public bool SetScrollEnabled
		{
			set
			{
				m_bScrollEnabled = value;
				m_bDragging = false;
			}
		}

		public override void Start()
		{
			base.Start();
			m_vStartPos = transform.localPosition;
		}

		public override void Update()
		{
			base.Update();
			if (!m_bScrollEnabled)
			{
				return;
			}
			if (Input.GetMouseButtonDown(0) && HitTest(Input.mousePosition))
			{
				m_bDragging = true;
				m_vLastMousePos = Input.mousePosition;
			}
			if (!Input.GetMouseButton(0))
			{
				m_bDragging = false;
			}
			if (m_bDragging)
			{
				Vector3 vPos = transform.localPosition + (Input.mousePosition - m_vLastMousePos);
				vPos.x = Mathf.Clamp(vPos.x, m_vStartPos.x - m_vMaxScroll.x, m_vStartPos.x + m_vMaxScroll.x);
				vPos.y = Mathf.Clamp(vPos.y, m_vStartPos.y - m_vMaxScroll.y, m_vStartPos.y + m_vMaxScroll.y);
				vPos.z = m_vStartPos.z;
				transform.localPosition = vPos;
				m_vLastMousePos = Input.mousePosition;
			}
		}
	}
}
