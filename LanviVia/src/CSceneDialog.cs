/*
 * Holds one in-scene dialog as serialized data: an ordered list of texts, a list of placed
 * characters, a base camera scroll position and a location link. The display methods turn that
 * data into scene state by looking up in-scene objects by UID through CBaseDataHandler and
 * enabling, aligning and placing them. ShowTextEditor shows how they combine for one text index:
 * hide texts and items, show the text, move the camera, set emotions, then show characters and
 * items. Item visibility is cumulative, so showing text N replays the item settings of texts 0 to
 * N in order. Camera moves only happen while the application is playing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LanviVia;

[System.Serializable]
public class CSceneDialog : CDataObject
{
    // Inherited
    public override void OnSceneChanged()
    {
        base.OnSceneChanged();
    }

    public int NumTexts
    {
        get { return m_TextList.Count; }
    }

    public int NumChars
    {
        get { return m_CharList.Count; }
    }

    public string Location
    {
        get { return m_LocationLink; }
        set { m_LocationLink = value; }
    }

    public CInsceneDialogText AddText()
    {
        CInsceneDialogText newText = new CInsceneDialogText();
        m_TextList.Add(newText);
        return newText;
    }

    public void RemoveText(CInsceneDialogText _dlgText)
    {
        m_TextList.Remove(_dlgText);
    }

    /// <summary>
    /// Returns null for an index outside the list instead of throwing.
    /// </summary>
    public CInsceneDialogText GetText(int _idx)
    {
        if (_idx < 0 || _idx >= m_TextList.Count)
        {
            return null;
        }
        return m_TextList[_idx];
    }

    /// <summary>
    /// Moves _toMove so it sits directly before _dst. Example: [A,B,C,D] moving D before B removes
    /// D to get [A,B,C], finds B at 1 and gives [A,D,B,C]; moving A before C gives [B,A,C,D].
    /// </summary>
    public void ReorderList(CInsceneDialogText _toMove, CInsceneDialogText _dst)
    {
        if (ReferenceEquals(_toMove, _dst))
            return;

        // Both entries must be present, otherwise IndexOf would return -1 and Insert(-1) would
        // throw.
        if (!m_TextList.Contains(_toMove))
            return;
        if (!m_TextList.Contains(_dst))
            return;

        // 1. at first remove entry we shall move
        m_TextList.Remove(_toMove);

        // 2. finde destination position
        int dstIdx = m_TextList.IndexOf(_dst);

        // 3. insert before destinatino idx
        m_TextList.Insert(dstIdx, _toMove);
    }
    // base camera, for stability used as vector2
    public Vector2 BaseCamPos
    {
        get
        {
            return m_vBaseCamPos;
        }
        set
        {
            m_vBaseCamPos = value;
        }
    }

    public CInsceneChar AddChar()
    {
        CInsceneChar newChar = new CInsceneChar();
        m_CharList.Add(newChar);
        return newChar;
    }

    public void RemoveChar(CInsceneChar _dlgChar)
    {
        m_CharList.Remove(_dlgChar);
    }

    public CInsceneChar GetChar(int _idx)
    {
        if (_idx < 0 || _idx >= m_CharList.Count)
        {
            return null;
        }
        return m_CharList[_idx];
    }

    /// <summary>
    /// Snaps the camera back to the base position at once, but only while this dialog is the one
    /// being run.
    /// </summary>
    public override void OnLocationChanged(string _newLocation)
    {
        base.OnLocationChanged(_newLocation);
        if (CDialogController.IsDialogRunning(this))
        {
            ApplyCamPos(true);
        }
    }

    /// <summary>
    /// Hides all characters through the scene handler first, then enables each listed character
    /// unless the visibility map holds false for its UID; a null map or a missing UID means shown.
    /// </summary>
    private void ShowAllDialogChars(Dictionary<int,bool> _visModList)
    {
        HideAllChars();
        foreach (CInsceneChar ic in m_CharList)
        {
            CInsceneCharackterObject icChar = CBaseDataHandler.GetDataObjectByUIDOrNull<CInsceneCharackterObject>(ic.m_iObjectUID);
            if (icChar != null)
            {
                if(_visModList == null || !_visModList.ContainsKey(icChar.uid) || _visModList[icChar.uid])
                {
                    icChar.Enabled = true;
                    if (icChar.Object != null && icChar.GameObject != null)
                    {
                        // Only the listed directions change alignment; any other value keeps the
                        // object's current alignment.
                        switch (ic.m_eDirH)
                        {
                            case CInsceneObjectBaseData.eDirH.LEFT: icChar.Object.AlignH = CInsceneObject.EAlignH.Left; break;
                            case CInsceneObjectBaseData.eDirH.RIGHT: icChar.Object.AlignH = CInsceneObject.EAlignH.Right; break;
                        }
                        switch (ic.m_eDirV)
                        {
                            case CInsceneObjectBaseData.eDirV.TOP: icChar.Object.AlignV = CInsceneObject.EAlignV.Top; break;
                            case CInsceneObjectBaseData.eDirV.BOTTOM: icChar.Object.AlignV = CInsceneObject.EAlignV.Bottom; break;
                        }
                        icChar.Object.ScaleFactor = ic.m_fScaleFactor;
                        icChar.GameObject.transform.position = ic.m_vObjectPos;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Applies item visibility text by text from the first one up to and including _dstText, so a
    /// later text overrides an earlier one for the same item UID. A null target only hides items; a
    /// target not in the list applies every text.
    /// </summary>
    private void ShowAllDialogItems(CInsceneDialogText _dstText)
    {
        HideAllItems();

        if (_dstText == null)
            return;

        foreach (CInsceneDialogText text in m_TextList)
        {
            foreach (KeyValuePair<int, bool> p in text.m_VisItemCtrl)
            {
                CSceneItem itm = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneItem>(p.Key);
                if (itm != null)
                {
                    // The trigger flag is read from the text's second map under the same item UID.
                    CVisItemController.ControllVisItem(itm, p.Value, text.m_VisItemCtrlDisT[p.Key]);
                }
            }

            if (ReferenceEquals(text, _dstText))
                return;
        }
    }

    public void ShowAllDialogChars()
    {
        ShowAllDialogChars((Dictionary<int, bool>)null);
    }
    /// <summary>
    /// Uses only the first text's item settings; with no texts it just hides all items.
    /// </summary>
    public void ShowAllDialogItems()
    {
        if (m_TextList.Count > 0)
            ShowAllDialogItems(m_TextList[0]);
        else
            ShowAllDialogItems((CInsceneDialogText)null);
    }
    public void ShowAllDialogChars(int _textIdx)
    {
        if (_textIdx < 0 || _textIdx >= NumTexts)
        {
            return;
        }
        ShowAllDialogChars(m_TextList[_textIdx].m_VisCharCtrl);
    }

    public void ShowAllDialogItems(int _textIdx)
    {
        if (_textIdx < 0 || _textIdx >= NumTexts)
        {
            return;
        }
        ShowAllDialogItems(m_TextList[_textIdx]);
    }

    public void HideAllChars()
    {
        CInsceneObjectDataHandler objHandler = GameObject.FindObjectOfType<CInsceneObjectDataHandler>();

        if (objHandler == null)
        {
            return;
        }

        objHandler.HideAllChars();
    }

    /// <summary>
    /// Hides every item referenced by any text and disables its trigger, so the next show starts
    /// from a blank state.
    /// </summary>
    public void HideAllItems()
    {
        foreach (CInsceneDialogText text in m_TextList)
        {
            if (text == null)
                continue;
            foreach (KeyValuePair<int, bool> p in text.m_VisItemCtrl)
            {
                CSceneItem itm = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneItem>(p.Key);
                if (itm != null)
                {
                    CVisItemController.ControllVisItem(itm, false,true);
                }
            }
        }
    }

    /// <summary>
    /// Order matters: everything is hidden before the chosen text, camera, emotions, characters and
    /// items are applied. The camera move is animated, not immediate.
    /// </summary>
    public void ShowTextEditor(int _idx)
    {
        HideAllTexts();
        HideAllItems();
        ShowDialogText(_idx);
        ApplyCamPos(_idx, false);
        ApplyCharEmotions(_idx);
        ShowAllDialogChars(_idx);
        ShowAllDialogItems(_idx);
    }

    /// <summary>
    /// Speech is stopped before the index is checked, so an invalid index or a text without a
    /// speech file never leaves an earlier line playing.
    /// </summary>
    public void ShowDialogText(int _textIdx)
    {
        // always clear speech line
        if (CAudioManager.Instance != null)
        {
            CAudioManager.Instance.StopAndClearCategory(AudioCategory.Speech);
        }

        if (_textIdx < 0 || _textIdx >= NumTexts)
        {
            return;
        }

        CInsceneDialogText txt = m_TextList[_textIdx];

        if (txt == null)
        {
            return;
        }

        CInsceneDialogObject dlgObj = CBaseDataHandler.GetDataObjectByUIDOrNull<CInsceneDialogObject>(txt.m_iObjectUID);
        if (dlgObj == null)
        {
            return;
        }

        if (dlgObj.Object != null && dlgObj.GameObject != null)
        {
            dlgObj.Enabled = true;
            dlgObj.Object.SetNextIconActive(false);
            switch (txt.m_eDirH)
            {
                case CInsceneObjectBaseData.eDirH.LEFT: dlgObj.Object.AlignH = CInsceneObject.EAlignH.Left; break;
                case CInsceneObjectBaseData.eDirH.RIGHT: dlgObj.Object.AlignH = CInsceneObject.EAlignH.Right; break;
            }
            switch (txt.m_eDirV)
            {
                case CInsceneObjectBaseData.eDirV.TOP: dlgObj.Object.AlignV = CInsceneObject.EAlignV.Top; break;
                case CInsceneObjectBaseData.eDirV.BOTTOM: dlgObj.Object.AlignV = CInsceneObject.EAlignV.Bottom; break;
            }
            dlgObj.GameObject.transform.position = txt.m_vObjectPos;
            // A negative loca id shows a placeholder string instead of being looked up.
            dlgObj.Object.Text = txt.m_iLokaId >= 0 ? CSingleton<CDralaviaLocaManager>.GetInstance().Get(txt.m_iLokaId) : "Invalid LokaId";
            dlgObj.Object.MaxWidth = txt.m_iMaxWidth;
            // Scales only x and y by the text's scale factor; z stays 1.
            dlgObj.Object.gameObject.transform.localScale = new Vector3(txt.m_fScale, txt.m_fScale, 1.0f);
            if (txt.m_SpeachFile.IsSfxSet)
            {
                txt.m_SpeachFile.Play();
            }
        }
    }

    public void ApplyCharEmotions(int _textIdx)
    {
        if (_textIdx < 0 || _textIdx >= NumTexts)
        {
            return;
        }

        // Each entry maps a character UID to an emotion name; characters that are not found are
        // skipped.
        foreach (KeyValuePair<int, string> p in m_TextList[_textIdx].m_EmotionsCtrl)
        {
            CInsceneCharackterObject icChar = CBaseDataHandler.GetDataObjectByUIDOrNull<CInsceneCharackterObject>(p.Key);
            if (icChar != null && icChar.Object != null)
            {
                icChar.Object.ShowEmotion(p.Value);
            }
        }
    }

    public void ApplyCamPos(bool bImmediately)
    {
        ApplyCamPos(m_vBaseCamPos,bImmediately);
    }

    /// <summary>
    /// A text flagged to use the base camera ignores its own camera position. Out-of-range indices
    /// do nothing.
    /// </summary>
    public void ApplyCamPos(int _textIdx, bool bImmediately)
    {
        if (_textIdx < 0 || _textIdx >= NumTexts)
        {
            return;
        }

        if(m_TextList[_textIdx].m_bUseBaseCamera)
        {
            ApplyCamPos(bImmediately);
            return;
        }

        ApplyCamPos(m_TextList[_textIdx].m_CameraPos, bImmediately);
    }

    /// <summary>
    /// vPos is a scroll factor, not a world position; the camera clamps it to [-1,1] and flips y.
    /// Zoom is always reset to 1.
    /// </summary>
    public void ApplyCamPos(Vector2 vPos, bool bImmediately)
    {
        // Outside play mode the camera is never moved.
        if(Application.isPlaying == false)
            return;

        CScrollZoomCameraOrtho cam = CLocationManager.Instance.GetCurLocationCam();
        // check if cam is assigned
        if(cam != null)
        {
            // Immediate mode sets scroll and zoom directly; otherwise the camera animates to them
            // over one second.
            if(bImmediately)
            {
                cam.SetScrollFactor(vPos);
                cam.SetZoomFactor(1.0f);
            }
            else
            {
                cam.SetDstScrollFactor(vPos);
                cam.SetDstZoomFactor(1.0f);
            }
        }
    }

    public void HideAllTexts()
    {
        if (CAudioManager.Instance != null)
        {
            CAudioManager.Instance.StopAndClearCategory(AudioCategory.Speech);
        }

        CInsceneObjectDataHandler objHandler = GameObject.FindObjectOfType<CInsceneObjectDataHandler>();

        if (objHandler == null)
        {
            return;
        }

        objHandler.HideAllDialogs();
    }

    /// <summary>
    /// Anything missing, from a bad index to an absent dialog object, counts as finished, so a
    /// caller polling this does not wait on it.
    /// </summary>
    public bool TextDelayFinished(int _textIdx)
    {
        if (_textIdx < 0 || _textIdx >= NumTexts)
        {
            return true;
        }

        CInsceneDialogText txt = m_TextList[_textIdx];

        if (txt == null)
        {
            return true;
        }

        CInsceneDialogObject dlgObj = CBaseDataHandler.GetDataObjectByUIDOrNull<CInsceneDialogObject>(txt.m_iObjectUID);
        if (dlgObj == null)
        {
            return true;
        }

        if (dlgObj.Object == null)
        {
            return true;
        }

        return dlgObj.Object.TextDelayFinished();
    }

    /// <summary>
    /// Joins the loca ids of all texts with commas, for example ids 12 and 7 give "12,7". The
    /// result is empty only when there are no texts, and then "NONE" is returned.
    /// </summary>
    public string GetLocaIdsAsString()
    {
        string ret = "";
        bool bFirst = true;
        foreach (CInsceneDialogText it in m_TextList)
        {
            if (!bFirst)
            {
                ret += ",";
            }
            else
            {
                bFirst = false;
            }

            ret += it.m_iLokaId.ToString();
        }

        if (String.IsNullOrEmpty(ret))
        {
            return "NONE";
        }
        return ret;
    }

    /// <summary>
    /// Scroll factor used whenever a text chooses the base camera and when the location changes
    /// during the dialog.
    /// </summary>
    [SerializeField]
    private Vector2 m_vBaseCamPos = Vector2.zero;
    /// <summary>
    /// Order of this list is the text index order used by every index-based method.
    /// </summary>
    [SerializeField]
    private List<CInsceneDialogText> m_TextList = new List<CInsceneDialogText>();
    /// <summary>
    /// Characters that ShowAllDialogChars places, each found by its object UID.
    /// </summary>
    [SerializeField]
    private List<CInsceneChar> m_CharList = new List<CInsceneChar>();
    [SerializeField]
    private string m_LocationLink = "";
}
