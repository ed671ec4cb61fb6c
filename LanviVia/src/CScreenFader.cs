/*
 * Fades the screen by animating the material float _Strength between 1, set by DoEnlight, and 0,
 * set by DoDarken. Those two methods set a target and restart the fade, or jump to the target at
 * once when Immediately is true. Update steps the value each frame and writes it to the material.
 * Awake starts the screen at 1.
 */
using UnityEngine;

public class CScreenFader : MonoBehaviour
{
    public Material m_FaderMaterial;

    private float m_fSpeed = 2.0F;
    /// <summary>
    /// Remaining fade fraction: 1 when a fade starts and 0 when it is done. IsFading is true while
    /// it is above 0.
    /// </summary>
    float m_fElapsedFading = 0.0F;

    public float m_iDstFadeValue = 1.0F;
    private float m_iStartFadeValue = 1.0F;
    private float m_iCurFadeValue = 1.0F;

    public void Awake()
    {
        DoEnlight(true);
    }

    public void Update()
    {
        if (m_FaderMaterial == null)
        {
            return;
        }

        if (m_fElapsedFading > 0.0F)
        {
            if (m_fSpeed > 20.0F)
            {
                m_iCurFadeValue = m_iDstFadeValue;
                m_iStartFadeValue = m_iCurFadeValue;
                m_fElapsedFading = 0.0F;

                ApplyToMaterial();
            }
            else
            {
                // At the default speed of 2, a fade lasts 0.5 s. After 0.25 s the remaining
                // fraction is 0.5, so a fade from 1 to 0 gives Lerp(1, 0, 0.5) = 0.5.
                m_fElapsedFading = Mathf.Clamp(m_fElapsedFading - Time.deltaTime * m_fSpeed, 0.0F, 1.0F);

                m_iCurFadeValue = Mathf.Lerp(m_iStartFadeValue, m_iDstFadeValue, 1.0f - m_fElapsedFading);
                // On the final step the start is moved to the target, so the next fade begins
                // where this one ended.
                if (m_fElapsedFading <= 0.0f)
                {
                    m_iCurFadeValue = m_iDstFadeValue;
                    m_iStartFadeValue = m_iCurFadeValue;
                }
                ApplyToMaterial();
            }
        }
    }

    public void DoDarken(bool Immediately)
    {
        m_iStartFadeValue = m_iCurFadeValue;
        m_iDstFadeValue = 0.0F;
        m_fElapsedFading = 1f;

        if (Immediately)
        {
            m_iCurFadeValue = 0.0F;
            m_iDstFadeValue = 0.0F;
            m_iStartFadeValue = 0.0F;
            m_fElapsedFading = 0.0F;
            ApplyToMaterial();
        }
    }

    public void DoEnlight(bool Immediately)
    {
        m_iStartFadeValue = m_iCurFadeValue;
        m_iDstFadeValue = 1.0F;
        m_fElapsedFading = 1f;

        if (Immediately)
        {
            m_iCurFadeValue = 1.0F;
            m_iStartFadeValue = 1.0F;
            m_fElapsedFading = 0.0F;
            ApplyToMaterial();
        }
    }

    private void ApplyToMaterial()
    {
        if (m_FaderMaterial != null)
        {
            m_FaderMaterial.SetFloat("_Strength", m_iCurFadeValue);
        }
    }

    public bool IsFading()
    {
        return m_fElapsedFading > 0.0F;
    }
}
