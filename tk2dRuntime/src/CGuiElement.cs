using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every GUI widget. The screen updates its direct child elements and each element updates
/// its own child elements; button events are passed up the parents to the screen's receiver. Size
/// and anchor work as in CInsceneObject, the in-scene twin.
/// </summary>
public class CGuiElement : MonoBehaviour
{
	[SerializeField]
	protected Vector2 m_vSize = new Vector2(100.0f, 100.0f);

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

	[SerializeField]
	private bool m_bEnabled = true;

	[SerializeField]
	private bool m_bRenderActive = true;

	public virtual Vector2 Size
	{
		get
		{
			return m_vSize;
		}
		set
		{
			m_vSize = value;
			UpdateVertices();
		}
	}

	/// <summary>
	/// A disabled element takes no input; the value is passed on to the child elements.
	/// </summary>
	public bool Enabled
	{
		get
		{
			return m_bEnabled;
		}
		set
		{
			// As RenderActive: enabling an enabled element leaves the elements below as they are.
			if (value && m_bEnabled)
			{
				return;
			}
			m_bEnabled = value;
			foreach (CGuiElement child in GetChildElements())
			{
				child.Enabled = value;
			}
		}
	}

	/// <summary>
	/// Turns the renderers of this element and of everything below it on or off.
	/// </summary>
	public bool RenderActive
	{
		get
		{
			return m_bRenderActive;
		}
		set
		{
			// Showing a shown element leaves the elements below as they are: the minigame logic
			// shows its HUD every frame while the HUD hides single buttons and icons.
			if (value && m_bRenderActive)
			{
				return;
			}
			m_bRenderActive = value;
			SetRenderersEnabled(transform, value);
		}
	}

	/// <summary>
	/// The nearest element above this one, or null.
	/// </summary>
	public CGuiElement Parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				CGuiElement element = t.GetComponent<CGuiElement>();
				if (element != null)
				{
					return element;
				}
			}
			return null;
		}
	}

	public bool IsVisible()
	{
		return m_bRenderActive && gameObject.activeInHierarchy;
	}

	/// <summary>
	/// The screen this element belongs to (the element itself for a screen), or null.
	/// </summary>
	public CGuiScreen GetScreen()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			CGuiScreen screen = t.GetComponent<CGuiScreen>();
			if (screen != null)
			{
				return screen;
			}
		}
		return null;
	}

	/// <summary>
	/// Offset from the pivot to the box centre for the chosen alignment; e.g. Left with width 100
	/// gives x +50, Top with height 100 gives y -50.
	/// </summary>
	public virtual Vector3 GetRelativeAnchor()
	{
		float x = 0;
		float y = 0;

		switch (m_eAlignH)
		{
		case EAlignH.Left:
			x = Size.x * 0.5f;
			break;
		case EAlignH.Right:
			x = Size.x * -0.5f;
			break;
		}

		switch (m_eAlignV)
		{
		case EAlignV.Top:
			y = Size.y * -0.5f;
			break;
		case EAlignV.Bottom:
			y = Size.y * 0.5f;
			break;
		}

		return new Vector3(x, y, 0.0f);
	}

	/// <summary>
	/// True when the screen position lies inside this element's box (Size around the anchor), seen
	/// through the camera of its screen.
	/// </summary>
	public bool HitTest(Vector3 _ScreenPos)
	{
		CGuiScreen screen = GetScreen();
		if (screen == null || screen.GuiCamera == null)
		{
			return false;
		}

		// where the ray through the screen position meets the element's plane
		Ray ray = screen.GuiCamera.ScreenPointToRay(_ScreenPos);
		float facing = Vector3.Dot(ray.direction, transform.forward);
		if (facing == 0.0f)
		{
			return false;
		}
		float enter = Vector3.Dot(transform.position - ray.origin, transform.forward) / facing;

		Vector3 localPos = transform.InverseTransformPoint(ray.origin + ray.direction * enter);
		return CUnityUtils.IsPointInGUIElement(localPos, GetRelativeAnchor(), Size);
	}

	public bool HitTestSelfAndChilds(Vector3 _ScreenPos)
	{
		if (HitTest(_ScreenPos))
		{
			return true;
		}
		foreach (CGuiElement child in GetChildElements())
		{
			if (child.HitTestSelfAndChilds(_ScreenPos))
			{
				return true;
			}
		}
		return false;
	}

	public void SetLayer(int _Layer)
	{
		CUnityUtils.SetLayerRecursive(gameObject, _Layer);
	}

	private void Awake()
	{
		CGuiPositionAdjComponent posAdj = GetComponent<CGuiPositionAdjComponent>();
		if (posAdj != null)
		{
			transform.localPosition = posAdj.Init(transform.localPosition);
		}
	}

	public virtual void Start()
	{
		UpdateVertices();
		if (!m_bRenderActive)
		{
			RenderActive = false;
		}
	}

	public virtual void Update()
	{
	}

	public virtual void ScreenUpdate()
	{
		foreach (CGuiElement child in GetChildElements())
		{
			child.ScreenUpdate();
		}
	}

	public virtual void ScreenPostUpdate(CGuiElement _Parent)
	{
		foreach (CGuiElement child in GetChildElements())
		{
			child.ScreenPostUpdate(this);
		}
	}

	public virtual void UpdateVertices()
	{
	}

	/// <summary>
	/// Passes the event on to the element above; the screen hands it to its receiver.
	/// </summary>
	public virtual void OnGuiButtonEvent(CGuiButton _Button, CStateObjects.EState _eState, string _EventIdentifier)
	{
		CGuiElement parent = Parent;
		if (parent != null)
		{
			parent.OnGuiButtonEvent(_Button, _eState, _EventIdentifier);
		}
	}

	/// <summary>
	/// The nearest elements below this one: direct children, or deeper ones under objects that are
	/// no element.
	/// </summary>
	private List<CGuiElement> GetChildElements()
	{
		List<CGuiElement> elements = new List<CGuiElement>();
		CollectChildElements(transform, elements);
		return elements;
	}

	private static void CollectChildElements(Transform _Parent, List<CGuiElement> _Elements)
	{
		for (int i = 0; i < _Parent.childCount; i++)
		{
			Transform child = _Parent.GetChild(i);
			CGuiElement element = child.GetComponent<CGuiElement>();
			if (element != null)
			{
				_Elements.Add(element);
			}
			else
			{
				CollectChildElements(child, _Elements);
			}
		}
	}

	private static void SetRenderersEnabled(Transform _Object, bool _bEnabled)
	{
		foreach (Renderer renderer in _Object.GetComponents<Renderer>())
		{
			renderer.enabled = _bEnabled;
		}
		for (int i = 0; i < _Object.childCount; i++)
		{
			Transform child = _Object.GetChild(i);
			CGuiElement element = child.GetComponent<CGuiElement>();
			if (element != null)
			{
				element.RenderActive = _bEnabled;
			}
			else
			{
				SetRenderersEnabled(child, _bEnabled);
			}
		}
	}
}
