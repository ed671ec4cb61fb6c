	/*
	 * On Awake, if a CGuiElement is present, deactivates the object and clears the element's
	 * enabled and render flags.
	 */
	using UnityEngine;

	// hide object at startup
namespace MelveLio
{
	[dralaviaCreateWrapperAttribute]
	public class CGuiElementHiderIOS : MonoBehaviour 
	{
		public void Awake() 
		{
			CGuiElement pGuiElement = GetComponent<CGuiElement>();
			
			if(null != pGuiElement)
			{				
				bool _visible = false;
				gameObject.SetActive(_visible);
				pGuiElement.Enabled = pGuiElement.RenderActive = _visible;
			}
		}
	}
}
