/*
 * Fades a GUI element in or out by moving the alpha of each tk2d sprite and text mesh below it
 * toward 0 or 1 at a set rate per second. SetVisible chooses the target and the rate, and Update
 * steps and clamps the alpha each frame. UpdateAlpha writes the alpha to the cached components and
 * tells the screen's RenderActive whether alpha is above zero.
 */
using UnityEngine;

namespace MelveLio
{
    [dralaviaCreateWrapper()]
    public class CGuiElementFade :
        CGuiElement
    {
        public float m_fDstAlpha = 1.0f;
        public float m_fCurAlpha = 1.0f;
        public float m_fFadeValuePerSecond = 1.0f;

        tk2dSprite[] m_sprites;
        tk2dTextMesh[] m_texts;

        public override void Start()
        {
            // Children are cached once here, so components added later are not faded; before Start
            // runs, UpdateAlpha only updates the screen state.
            m_sprites = GetComponentsInChildren<tk2dSprite>();
            m_texts = GetComponentsInChildren<tk2dTextMesh>();

            base.Start();
        }

        public bool GetVisible()
        {
            // Also true partway through a fade out.
            if (m_fCurAlpha != 0.0f)
            {
                return true;
            }
            return false;
        }

        public void SetVisible(bool bVis)
        {
            SetVisible(bVis, 0.0f);
        }
        public void SetVisible(bool bVis, float fFadeTime)
        {
            // A zero or negative time jumps straight to the target.
            if (fFadeTime <= 0.0f)
            {
                m_fCurAlpha = m_fDstAlpha = bVis ? 1.0f : 0.0f;
                m_fFadeValuePerSecond = 1.0f;
                UpdateAlpha(true);
                return;
            }
            m_fDstAlpha = bVis ? 1.0f : 0.0f;
            // A fade time of 0.5 gives a rate of 2, so a full fade from 1 to 0 takes half a
            // second.
            m_fFadeValuePerSecond = 1.0f / fFadeTime;
            UpdateAlpha(true);
        }

        public override void Update()
        {
            if (m_fCurAlpha != m_fDstAlpha)
            {
                float dir = 1.0f;
                if (m_fCurAlpha >= m_fDstAlpha)
                {
                    dir = -1.0f;
                }
                // Alpha 0.9 heading to 1 at rate 2 with a 0.1 s frame gives 1.1, which is clamped
                // to 1 so the fade ends exactly on the target.
                float fNextAlpha = m_fCurAlpha + dir * m_fFadeValuePerSecond * Time.deltaTime;
                if (dir < 0.0)
                {
                    if (fNextAlpha < m_fDstAlpha)
                        fNextAlpha = m_fDstAlpha;
                }
                else
                {
                    if (fNextAlpha > m_fDstAlpha)
                        fNextAlpha = m_fDstAlpha;
                }
                m_fCurAlpha = fNextAlpha;
                UpdateAlpha(true);
            }
            else
            {
                // At rest this only refreshes the screen render state and leaves the colors alone.
                UpdateAlpha(false);
            }

            base.Update();
        }

        void UpdateAlpha(bool bDoAllways)
        {
            if (GetScreen() != null)
            {
                bool isActive = (m_fCurAlpha > 0.0f);
                GetScreen().RenderActive(isActive);
            }

            if (m_sprites == null && m_texts == null)
            {
                return;
            }

            if (bDoAllways || m_fCurAlpha != m_fDstAlpha)
            {
                if (m_sprites != null)
                {
                    foreach (tk2dSprite sprite in m_sprites)
                    {
                        Color cc = sprite.color;
                        cc.a = m_fCurAlpha;
                        sprite.color = cc;
                    }
                }

                if (m_texts != null)
                {
                    foreach (tk2dTextMesh t3d in m_texts)
                    {
                        Color cc = t3d.color;
                        cc.a = m_fCurAlpha;
                        t3d.color = cc;
                        t3d.Commit();
                    }
                }
            }
        }
    }
}
