/*
 * Runs a spot-the-difference minigame on top of the base minigame state machine. OnStartChild
 * finds the picture helpers, the error area, the scroll areas and the lamp display once, and
 * InitMinigameState then resets, enables or disables them as the state changes. A tap on a
 * difference goes to CheckButton, which marks that index in every picture, and the lamp display
 * counts it as a hit. A tap on the error area counts as a failure instead. OnUpdate polls
 * CheckGameFinishSuccess during play. m_bIsCherryGame carries the cheat from InitUseCherryCheat
 * into the MG_PLAY setup.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = System.Random;

namespace LanviVia
{
    /// <summary>
    /// Spot-the-difference game: taps on difference buttons mark them found in every picture, and
    /// taps on the error area count as failures. The third failure loses.
    /// </summary>
    public class CHudMinigame_Compare : CGuiHudMinigameBase
    {
        private CButtonHelper[] m_ButtonHelper = null;
        private CErrorButtonHelper m_ErrorButtonHelper = null;
        private MelveLio.CCCGuiScrollArea[] m_ScrollAreas = null;
        private CGuiLampDisplay m_LampDisplay = null;

        /// <summary>
        /// Set by InitUseCherryCheat and cleared on MG_INIT, so a restart without the cheat
        /// pre-marks nothing.
        /// </summary>
        private bool m_bIsCherryGame = false;

        // Use this for initialization
        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnStartChild()
        {
            // The order of helpers is whatever the scene search returns; CheckGameFinishSuccess
            // only looks at element 0.
            m_ButtonHelper = FindObjectsOfType<CButtonHelper>();
            CDralaviaDebug.Assert(m_ButtonHelper != null, "Button Helper not found == null");
            // Each helper is one picture, and the same index in every helper stands for the same
            // difference.
            foreach(var i in m_ButtonHelper) i.Init();

            m_ErrorButtonHelper = FindObjectOfType<CErrorButtonHelper>();
            CDralaviaDebug.Assert(m_ErrorButtonHelper != null, "Error Button Helper not found == null");
            m_ErrorButtonHelper.Init();

            m_ScrollAreas = FindObjectsOfType<MelveLio.CCCGuiScrollArea>();
            CDralaviaDebug.Assert(m_ScrollAreas != null, "Scroll Areas == null");
            foreach (var i in m_ScrollAreas) i.SetScrollEnabled = false;
            
            m_LampDisplay = FindObjectOfType<CGuiLampDisplay>();
            CDralaviaDebug.Assert(m_LampDisplay != null, "Lamp Display == null");
            m_LampDisplay.Init();
            // The same lamp display also counts hits, since both tap paths call IncreaseCount.
            m_LampDisplay.SetMaxFailed(3);
        }


        public override void OnGuiButtonTipped(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonTipped(_Button, _EventIdentifier);

            if (m_ButtonHelper != null)
            {
                foreach (var helper in m_ButtonHelper)
                {
                    // GetIdx gives -1 when the button belongs to another picture, so the loop
                    // tries each picture in turn.
                    int idx = helper.GetIdx(_Button);
                    if (idx != -1)
                    {
                        CDralaviaDebug.Log("Tiped: " + _Button.name);

                        PlayMGSfx(m_pSfxPositive);
                        CheckButton(idx);
                        m_LampDisplay.IncreaseCount(true);
                        // Returning here stops the error-area check below from also seeing a tap
                        // that was already a hit.
                        return;
                    }
                }
            }


            if (m_ErrorButtonHelper != null)
            {
                // Reached only when no picture claimed the button.
                if (m_ErrorButtonHelper.Contains(_Button))
                {
                    PlayMGSfx(m_pSfxNegative);

                    m_LampDisplay.IncreaseCount(false);
                    // The lamp display is checked right after each failure, so the loss starts
                    // within the same tap.
                    if (m_LampDisplay.IsFailed())
                    {
                        ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
                    }
                }
            }

        }

        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonReleased(_Button, _EventIdentifier);
        }


        // Update is called once per frame
        public override void OnUpdate()
        {
            base.OnUpdate();

            // The win check runs only while playing, so once MG_WIN is set it is not entered again
            // on later frames.
            if (CurState != eMINIGAME_STATE.MG_PLAY)
                return;

            // Example: with five differences, after five hits every button in picture 0 is
            // disabled, so the check returns true on the next frame.
            if (CheckGameFinishSuccess())
            {
                ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
            }
        }




        protected override void InitMinigameState(eMINIGAME_STATE state)
        {
            switch (state)
            {
                case eMINIGAME_STATE.MG_INIT:
                    m_bIsCherryGame = false;

                    m_LampDisplay.Init();
                    m_ErrorButtonHelper.Init();

                    foreach (var i in m_ButtonHelper) i.Init();
                    foreach (var i in m_ScrollAreas) i.SetScrollEnabled = false;

                    break;

                case eMINIGAME_STATE.MG_PLAY:
                    m_ErrorButtonHelper.Play();

                    foreach (var i in m_ButtonHelper) i.Play();
                    if (m_bIsCherryGame)
                    {
                        // Under the cheat, the first four differences are pre-marked again after
                        // Play re-enables the buttons.
                        for(var i = 0; i < 4; ++i)
                        {
                            CheckButton(i);
                        }
                    }

                    // Scrolling is allowed only during play; init, win and loss all turn it off.
                    foreach (var i in m_ScrollAreas) i.SetScrollEnabled = true;


                    break;

                case eMINIGAME_STATE.MG_WIN:
                case eMINIGAME_STATE.MG_LOOSE:
                    m_ErrorButtonHelper.Disable();

                    foreach (var i in m_ButtonHelper) i.Disable();
                    foreach (var i in m_ScrollAreas) i.SetScrollEnabled = false;

                    break;
            }

        }


        protected override void InitUseCherryCheat()
        {
            // If a picture has four or fewer differences, this marks every one, and the first
            // update in MG_PLAY wins.
            m_bIsCherryGame = true;
            // The cherry cheat reveals the first four differences and counts them as hits.
            for(var i = 0; i < 4; ++i)
            {
                m_LampDisplay.IncreaseCount(true);
                CheckButton(i);
            }
        }

        /// <summary>
        /// Only the first picture is checked, since CheckButton disables matching indices in all
        /// pictures together. A missing helper or button list counts as finished.
        /// </summary>
        bool CheckGameFinishSuccess()
        {
            if (m_ButtonHelper == null) return true;
            if (m_ButtonHelper[0] == null) return true;
            if (m_ButtonHelper[0].m_GameButtons == null) return true;

            // Enabled is the found marker, since CheckButton sets it to false.
            foreach (var i in m_ButtonHelper[0].m_GameButtons)
            {
                if (i.Enabled)
                {
                    return false;
                }
            }

            return true;
        }

        void CheckButton(int idx)
        {
            if (m_ButtonHelper == null) return;

            foreach (var i in m_ButtonHelper)
            {
                // Pictures with fewer buttons than idx are skipped.
                if (i.m_GameButtons != null
                    && i.m_GameButtons.Length > idx
                    && i.m_GameButtons[idx] != null)
                {
                    // These three values are set together, but CheckGameFinishSuccess reads only
                    // Enabled. Calling this twice for one index sets the same values again, so the
                    // cheat's repeat in MG_PLAY leaves the same result.
                    i.m_GameButtons[idx].Selected = true;
                    i.m_GameButtons[idx].Enabled = false;
                    i.m_GameButtons[idx].m_eState = CStateObjects.EState.STATE_DISABLED;
                }
            }
        }
    }
}
