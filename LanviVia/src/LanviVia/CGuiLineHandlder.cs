using UnityEngine;

namespace LanviVia
{
    [AddComponentMenu("Minigames/SetFlag/LineHandler")]
	public class CGuiLineHandlder : MonoBehaviour
	{
		public CGuiElement[] m_LineElements;
		public CGuiButton[] m_ButtonElements;

        public void Init()
        {
            InitArrayEnable(ref m_LineElements, false);
            GameUpdate();
        }

		public void GameUpdate()
		{
			if(m_ButtonElements == null) return;
			if(m_LineElements == null) return;
			// Lines and buttons are paired by index, so mismatched arrays or fewer than two
			// buttons leave every line as it is.
			if(m_ButtonElements.Length != m_LineElements.Length) return;
			if(m_ButtonElements.Length <= 1) return;

			for(int i = 0; i < m_ButtonElements.Length; i++)
			{
				if(m_ButtonElements[i]!= null)
				{
					if(i == 0)
					{
						SetElementEnabled(m_LineElements[i], m_ButtonElements[i].Selected);
					}
					else
					{
						if(m_ButtonElements[i].Selected && m_ButtonElements[i-1].Selected)
						{
							SetElementEnabled(m_LineElements[i], true);
						}
						else
						{
							SetElementEnabled(m_LineElements[i], false);
						}
					}
				}
			}
		}

        public bool CheckAllLinesVisible()
        {
            foreach (CGuiElement element in m_LineElements)
            {
                // Null entries are skipped, so an empty or all-null array counts as all visible.
                if (element != null && element.RenderActive == false)
                {
                    return false;
                }
            }
            return true;
        }

        private void InitArrayEnable(ref CGuiElement[] arry, bool bEnabled)
        {
            if (arry == null)
            {
                return;
            }
            foreach(CGuiElement elem in arry)
            {
                SetElementEnabled(elem, bEnabled);
            }
        }


		void SetElementEnabled(CGuiElement elem, bool bEnabled)
		{
			if(!elem)
			{
				return;
			}
			elem.Enabled = elem.RenderActive = bEnabled;	
		}
	}
}
