/*
 * Drives a popup through a fade state machine. Activate and Deactivate only choose the next state
 * and fire the start hooks. Update, called once per frame, moves m_fFadeValue between 0 and 1,
 * toggles the root element's Enabled and RenderActive flags, and calls the virtual hooks that
 * subclasses override. OnUpdateAnim gets the fade value on every Update, resting states included.
 */
using UnityEngine;

public class CPopupObjectBase
{
    public enum EState
    {
        FADE_IN_START,
        FADE_IN,
        FADED_IN,
        FADE_OUT,
        FADED_OUT,
        REOPEN,
        EOL
    }

    public float m_fFadeValue = 0;

    protected CPopupObjectBase(CGuiElement _PopupRoot)
    {
        m_PopupRoot = _PopupRoot;
    }

    public void Update(float _fTimeElapsed)
    {
        // The factor 5 makes a full fade last 0.2 seconds; at 0.016 s per frame the value moves
        // 0.08 per frame, so a fade takes about 13 frames.
        float fDelta = _fTimeElapsed * 5.0f;

        switch (m_eState)
        {
            case EState.FADE_IN_START:
                {
                    OnFadeInStart();
                    m_PopupRoot.Enabled = true;
                    m_PopupRoot.RenderActive = true;
                    // The root is shown before any fade value is added, so the first fade-in step
                    // happens on the next Update.
                    m_eState = EState.FADE_IN;
                }
                break;
            case EState.FADE_IN:
                {
                    m_fFadeValue += fDelta;
                    if (m_fFadeValue >= 1.0f)
                    {
                        m_fFadeValue = 1.0f;
                        m_eState = EState.FADED_IN;
                        OnFadeInEnd();
                    }
                }
                break;
            case EState.FADE_OUT:
            case EState.REOPEN:
                {
                    m_fFadeValue -= fDelta;
                    if (m_fFadeValue <= 0.0f)
                    {
                        m_fFadeValue = 0;
                        m_PopupRoot.Enabled = false;
                        m_PopupRoot.RenderActive = false;
                        OnFadeOutDone();
                        // REOPEN shares the fade-out path, and once the value reaches 0 it
                        // restarts the fade-in for the new target instead of resting.
                        if (m_eState == EState.REOPEN)
                        {
                            m_eState = EState.FADE_IN_START;
                        }
                        else
                        {
                            m_eState = EState.FADED_OUT;
                        }
                    }
                }
                break;
        }

        OnUpdateAnim(m_fFadeValue);
    }

    public EState m_eState = EState.FADED_OUT;
    public bool m_PlayFadeInSound = true;

    public CGuiElement PopupRoot {  get { return m_PopupRoot; } }

    protected CGuiElement m_PopupRoot;

    public void Activate(object _Object)
    {
        // A new target forces a reopen even from FADED_OUT, where the value is already 0, so the
        // next Update goes straight to FADE_IN_START.
        if (this.m_TargetObject != _Object)
        {
            m_eState = EState.REOPEN;
            OnFadeOutStart();
        }

        SetTargetObject(_Object);

        // Activating again with the same target while FADED_IN keeps the popup shown without
        // restarting the fade.
        if(m_eState != EState.FADED_IN && m_eState != EState.REOPEN)
        {
            m_eState = EState.FADE_IN_START;
        }
    }

    public void Deactivate()
    {
        if (m_eState != EState.FADED_OUT)
        {
            m_eState = EState.FADE_OUT;
            OnFadeOutStart();
        }
    }

    public virtual void SetTargetObject(object _Object)
    {
        m_TargetObject = _Object;
    }
    
    #region abstracts

    protected virtual void OnUpdateAnim(float _fFadeValue) { }

    protected virtual void OnFadeInStart() { }

    protected virtual void OnFadeOutStart() { }

    protected virtual void OnFadeOutDone() { }

    #endregion

    protected object m_TargetObject;

    public bool IsActive()
    {
        return m_eState != EState.FADED_OUT;
    }

    public virtual void CleanUp()
    {
        
    }

    protected virtual void OnFadeInEnd()
    {
        
    }
}
