/*
 * Cycles through a list of GUI elements, showing one at a time. Start shows entry 0 and hides the
 * rest, and Update moves to the next entry when a timer runs out, wrapping at the end. The first
 * switch comes after one second and later ones every m_fSwitchTime seconds. Each switch sets the
 * game object, the component, RenderActive and the renderer together.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

namespace MelveLio
{
    [dralaviaCreateWrapperAttribute]
    public class  CImageSwitcher : CGuiElement
    {
    	public float m_fSwitchTime = 3.0f;
        private float m_fDelay = 1.0f;
        public CGuiElement[] m_ImageList; 

    	/// <summary>
    	/// An index into m_ImageList rather than a count of non-null entries; a null entry still
    	/// takes its turn, leaving nothing visible for that interval.
    	/// </summary>
    	private int m_uiActiveImage ;

        public override void Start()
        {
            base.Start();

            if (m_ImageList == null)
                return;

    		// iCounter always equals i, so only index 0 is shown; if that entry is null, nothing
    		// is visible until the first switch.
    		int iCounter = 0;
    		for(int i = 0; i < m_ImageList.Length; i++)
            {
                CGuiElement imageElement = m_ImageList[i];
                if (imageElement != null)
                {
                    if (iCounter == 0)
                    {
                        imageElement.gameObject.SetActive(true);
                        imageElement.enabled = imageElement.RenderActive = imageElement.GetComponent<Renderer>().enabled = true;
                        m_uiActiveImage = iCounter;
                    }
                    else
                    {
                        imageElement.gameObject.SetActive(false);
                        imageElement.enabled = imageElement.RenderActive = imageElement.GetComponent<Renderer>().enabled = false; 
                    }
                }

                iCounter ++;
    		}
        }

    	public override void Update ()
        {
    	    base.Update();

            if (m_ImageList == null)
                return;

            // With one image or none there is nothing to cycle.
            if (m_ImageList.Length <= 1)
                return;

            m_fDelay -= Time.deltaTime;
            if (m_fDelay <= 0.0f)
            {
                m_fDelay = m_fSwitchTime;

                m_uiActiveImage++;
                // E.g. with three images, index 0 follows index 2.
                if(m_uiActiveImage >= m_ImageList.Length)
                {
                    m_uiActiveImage = 0;
                }

                int iCounter = 0;
                for(int i = 0; i < m_ImageList.Length; i++)
                {
                    CGuiElement imageElement = m_ImageList[i];
                    if (imageElement != null)
                    {
                        if (iCounter == m_uiActiveImage)
                        {
                            imageElement.gameObject.SetActive(true);
                            imageElement.enabled = imageElement.RenderActive = imageElement.GetComponent<Renderer>().enabled = true;
                        }
                        else
                        {
                            imageElement.gameObject.SetActive(false);
                            imageElement.enabled = imageElement.RenderActive = imageElement.GetComponent<Renderer>().enabled = false;
                        }
                    }

                    iCounter ++;
                }
            }
    	}
    }
    
}
