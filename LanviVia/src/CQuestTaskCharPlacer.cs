/*
 * Quest task that, when started, stages a scene dialog at one text step: it hides all texts and
 * characters, then shows that step's characters and items and applies their emotions. The dialog
 * is found by object UID and cached, and changing the UID drops the cache and resets the step to
 * 0. The task marks itself finished right away, staged or not.
 */
using UnityEngine;
using LanviVia;

[System.Serializable]
public class CQuestTaskCharPlacer : CQuestTaskBase
{
    [SerializeField]
    private int m_iTextNum;

    /// <summary>
    /// Not serialized, so after loading it is looked up again from m_iObjectUID on first access.
    /// </summary>
    [System.NonSerialized]
    private CSceneDialog m_Dialog;
    [SerializeField]
    private int m_iObjectUID = -1;


    //-------------------------------------------------
    public int ObjectUID
    {
        get { return m_iObjectUID; }
        set
        {
            m_iObjectUID = value;
            m_Dialog = null;
            m_iTextNum = 0;
        }
    }

    // holds the text number to move the chars to
    public int TextNum
    {
        get { return m_iTextNum; }
        set
        {
            if (Dialog == null)
            {
                m_iTextNum = 0;
            }

            // The upper bound equals NumTexts, so with 5 texts a value of 9 becomes 5, which
            // StartTask then rejects as out of range.
            m_iTextNum = Mathf.Clamp(value, 0, MaxSteps());
        }
    }

    //--------------------------------------------------
    public int MaxSteps()
    {
        if (Dialog == null)
        {
            return 0;
        }
        // its the number of "speech bubbles" or how the dialog system is called in a scene designer persoective
        return Dialog.NumTexts;
    }


    public CSceneDialog Dialog
    {
        get
        {
            if (m_Dialog == null)
            {
                m_Dialog = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneDialog>(m_iObjectUID);
            }
            return m_Dialog;
        }
    }


    public override void StartTask()
    {
        base.StartTask();

        if (Dialog != null && m_iTextNum >= 0 && m_iTextNum < Dialog.NumTexts)
        {
            Dialog.HideAllTexts();
            Dialog.HideAllChars();
            Dialog.ShowAllDialogChars(m_iTextNum);
            Dialog.ShowAllDialogItems(m_iTextNum);
            Dialog.ApplyCharEmotions(m_iTextNum);
        }
        m_bFinished = true;
    }
}
