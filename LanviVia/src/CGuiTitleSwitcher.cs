/*
 * On Start, sets the assigned title text's localisation id to 23, if a text is assigned.
 */
using UnityEngine;

[AddComponentMenu("Helper/TitleSwitcher")]
public class CGuiTitleSwitcher : MonoBehaviour
{
  public CGuiTextComponent m_TitleText;
	// Use this for initialization
	public void Start ()
  {
    if(m_TitleText != null)
    {
      m_TitleText.LocaId = 23;
    }
	}
}
