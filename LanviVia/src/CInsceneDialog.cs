using UnityEngine;

/// <summary>
/// Speech bubble: a text box sized to its content, a nine-sliced border around it, and a "next"
/// icon placed at a bubble corner.
/// </summary>
public class CInsceneDialog : CInsceneObject
{
	string m_szText = "";
	[SerializeField]
	public Vector2 m_vNextOffset = Vector2.zero;
	[SerializeField]
	public Vector2 m_vMinSize = new Vector2(50.0f, 60.0f);
	[SerializeField]
	public float m_fMaxWidth = 300.0f; // this means in fact the full width. if the text is higher, the text gets resized (automatically) to fit smaller

	
	Vector2 m_vSlicedImageSize = Vector2.zero; // size of the image incl. borders
	Vector2 m_vSlicedImageMoveOffset = Vector2.zero; // includes the text aligning and the sliced aligning 
	
	private float m_fNextDelay;
	private bool m_bNextDelayActive;

	[SerializeField]
	public CInsceneTextComponent m_pTextBox;
	
	[SerializeField]
	public CInsceneImageSliced m_pSlicedBorder;
	[SerializeField]
	public GameObject m_pNextIcon;
	[SerializeField]
	public bool m_bNextOnBottom = false;
	
	[SerializeField]
	public CInsceneTextComponent.ETextDirection m_eTextDirection;

	[SerializeField]
	public float m_fNextWidth;

	public virtual bool NextOnBottom 
	{ 
		get { return m_bNextOnBottom; }  
		// Every layout setter calls Recalc, so changing several values relayouts several times.
		set { m_bNextOnBottom = value; Recalc(); }
	}

	public virtual CInsceneTextComponent.ETextDirection TextDirection 
	{ 
		get { return m_eTextDirection; }  
		set { m_eTextDirection = value; Recalc(); }
	}

	public virtual float NextWidth 
	{ 
		get { return m_fNextWidth; }  
		set { m_fNextWidth = value; Recalc(); }
	}

	public virtual Vector2 NextOffset 
	{ 
		get { return m_vNextOffset; }  
		set { m_vNextOffset = value; Recalc(); }
	}

	public override EAlignV AlignV 
	{ 
		get { return base.AlignV; }
		set { base.AlignV = value; Recalc();  }
	}
	
	public override EAlignH AlignH 
	{
		get { return base.AlignH; } 
		set { base.AlignH = value; Recalc(); }
	}

	public virtual Vector2 MinSize 
	{ 
		get { return m_vMinSize; }  
		set { m_vMinSize = value; Recalc(); }
	}

	public virtual float MaxWidth 
	{
		get { return m_fMaxWidth; }  
		set { m_fMaxWidth = value; Recalc(); }
	}
	
	public override Vector2 Size 
	{ 
		get 
		{
			return base.Size;
		}
		set 
		{
			base.Size = value;
		}
	}
	
	public string Text
	{
		get { return m_szText; }
		set 
		{ 
			// Null is stored as an empty string so the text box never receives null.
			if(string.IsNullOrEmpty(value))
				m_szText = "";
			else
				m_szText = value; 
			Recalc();
		}
	}

	// Recalcs the size and the positions of the text and the sliced image
	public void Recalc()
	{
		// set shared/same values for the two objects, overwerite in the below code for the sliced image
		if(m_pTextBox != null)
		{
			m_pTextBox.AlignH = this.AlignH;
			m_pTextBox.AlignV = this.AlignV;
			m_pTextBox.SetTextDirection(m_eTextDirection);
			// The first pass uses the full max width so the measured text dimensions wrap against
			// that width.
			m_pTextBox.Size = new Vector2(m_fMaxWidth, this.Size.y);
		}
		
		bool bInvert = false;
		if(m_pSlicedBorder != null)
		{
			m_pSlicedBorder.AlignH = this.AlignH;
			m_pSlicedBorder.gameObject.transform.localScale = Vector3.one;
			
			// Right alignment is drawn as a left-aligned border mirrored on X. The flip is applied
			// after the dimensions are set below.
			if(AlignH == EAlignH.Right) bInvert = true;
		}
		
		// in order to calculate the size we need a text... it is also overwritten through the dimensions
		if(m_pTextBox != null) m_pTextBox.Text = m_szText;
		
		// calc dimensions of text, dim is not given back on first calc...
		Vector2 vCurTextDim = m_vMinSize;
		
		if(m_pTextBox != null && m_pTextBox.Text != null) 
			vCurTextDim = m_pTextBox.GetTextDimensions();
		
		// set text dim
		if(m_pTextBox != null) 
		{
			// z = -5 places the text in front of the border, which is at z = 0.
			m_pTextBox.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
			m_pTextBox.Size = vCurTextDim;
			// Set again after the size change so the text is laid out in the final box.
			m_pTextBox.Text = m_szText;
		}
		
		// calc sliced image dim
		Vector2 vSlicedImageDim = Vector2.zero;
		// min
		vSlicedImageDim.x = Mathf.Max(vCurTextDim.x, m_vMinSize.x);
		vSlicedImageDim.y = Mathf.Max(vCurTextDim.y, m_vMinSize.y);

		m_vSlicedImageSize = vSlicedImageDim;
		m_vSlicedImageMoveOffset = Vector2.zero;
		this.Size = vSlicedImageDim;
		
		if(m_pSlicedBorder != null)
		{
			Vector2 vMultiplier = m_pSlicedBorder.GetPixelMultiplier();

			float a = vSlicedImageDim.x;
			float b = vSlicedImageDim.y;
			
			// Left and top borders are both scaled by the multiplier's x, right and bottom by its
			// y. For example, borders of 8 with multiplier (2,2) give 16 per side.
			Vector2 borders = new Vector2(m_pSlicedBorder.SlicedSprite.borderLeft * vMultiplier.x, 
			                              m_pSlicedBorder.SlicedSprite.borderTop * vMultiplier.x);
			Vector2 borderOut = new Vector2(m_pSlicedBorder.SlicedSprite.borderRight * vMultiplier.y,
			                                m_pSlicedBorder.SlicedSprite.borderBottom * vMultiplier.y);

			// The image size is the content size plus both border sides, so the border sits
			// outside the text.
			Vector2 allBorders = borders + borderOut;
			
			m_vSlicedImageSize = new Vector2(a,b) + allBorders;
			
			switch(m_pSlicedBorder.AlignH)
			{
				case EAlignH.Left:		m_vSlicedImageMoveOffset.x = -1.0f * borders.x; break;
				case EAlignH.Center:	m_vSlicedImageMoveOffset.x = (-1.0f * borders.x + borderOut.x) / 2.0f; break;
				case EAlignH.Right:		m_vSlicedImageMoveOffset.x = borderOut.x; break;
			}
			
			switch(m_pSlicedBorder.AlignV)
			{
				case EAlignV.Top:		m_vSlicedImageMoveOffset.y = borders.y; break;
				case EAlignV.Center:	m_vSlicedImageMoveOffset.y = (borders.y - borderOut.y) / 2.0f; break;
				case EAlignV.Bottom:	m_vSlicedImageMoveOffset.y = (-1.0f * borderOut.y); break;
			}
			
			// the align goes to the center, if it is bottom, we have to move it bottom by hand, so adding here adds a move upward
			if(AlignV == EAlignV.Center)
			{
				// The border is anchored at its top, so with centered or bottom text it is moved
				// up by half or all of the text height.
				m_vSlicedImageMoveOffset.y += vCurTextDim.y / 2.0f;
			}
			else if(AlignV == EAlignV.Bottom)
			{
				m_vSlicedImageMoveOffset.y += vCurTextDim.y;
			}

			m_pSlicedBorder.gameObject.transform.localPosition = new Vector3(m_vSlicedImageMoveOffset.x,
			                                                              m_vSlicedImageMoveOffset.y,
			                                                              0.0f);
			
			m_pSlicedBorder.SetDimensions(m_vSlicedImageSize);
			
			if(bInvert)
			{
				m_pSlicedBorder.AlignH = EAlignH.Left;
				m_pSlicedBorder.gameObject.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			}

			if(m_pNextIcon != null)
			{
				Vector3 nextIconPos = GetRelativeAnchor();
				// Starts from the bubble's left edge and its top or bottom edge.
				nextIconPos.x -= m_vSlicedImageSize.x / 2.0f;
				if(m_bNextOnBottom) nextIconPos.y -= m_vSlicedImageSize.y / 2.0f;
				else nextIconPos.y += m_vSlicedImageSize.y / 2.0f;
				
				switch(this.AlignH)
				{
					// just move the width, y position, height you will handle by yourself!
					case EAlignH.Left:		nextIconPos.x += (m_vSlicedImageSize.x - m_fNextWidth); break;
					// Centered puts the icon in the middle: (width - icon width) / 2, for example
					// (200 - 20) / 2 = 90.
					case EAlignH.Center:	nextIconPos.x += (m_vSlicedImageSize.x - m_fNextWidth)/2.0f; break;
					// Right alignment keeps the left edge, which the mirrored border turns into
					// the visual far side.
					case EAlignH.Right:		break;
				}
				
				Vector2 offset = m_vNextOffset + new Vector2(nextIconPos.x, nextIconPos.y);
				m_pNextIcon.gameObject.transform.localPosition = offset;
			}
		}
	}
	

	public override void SetActive(bool bActive)
	{
		// The root stays active even when hiding so OnUpdate keeps running; only the children
		// follow bActive.
		gameObject.SetActive(true);
		gameObject.SetActiveRecursively(true);

		if(m_pTextBox != null)
			m_pTextBox.SetActive(bActive);
		
		if(m_pSlicedBorder != null)
			m_pSlicedBorder.SetActive(bActive);

		m_bNextDelayActive = bActive;
		
		SetNextIconActive(bActive);
		
	}
	
	public void SetNextIconActive(bool bActive)
	{
		if(m_pNextIcon != null) 
			m_pNextIcon.SetActive(bActive);

		if(bActive == false)
		{
			// Hiding arms a 0.5 s delay before the icon may reappear, but only while
			// m_bNextDelayActive is set.
			m_fNextDelay = 0.5f;
		}
		else
		{
			m_fNextDelay = 0.0f;
		}
	}
	
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		if(m_fNextDelay > 0.0f && m_bNextDelayActive)
		{
			m_fNextDelay -= Time.deltaTime;
			
			if(m_fNextDelay <= 0.0f)
				SetNextIconActive(true);
		}
	}
	
	public bool TextDelayFinished()
	{
		// Also true before any SetActive call, because the delay starts at zero.
		return (m_fNextDelay <= 0.0f);
	}
}
