/*
 * Hosts the gyroscope minigame on top of the shared minigame base. It links the scene's game
 * controller, fail counter, progress bar and a SoundPrevent button, then maps the controller's
 * state onto the base state machine. OnStart registers with the controller and keeps the screen
 * awake until OnEnd restores the earlier timeout. Each frame the controller advances unless the
 * help sound is playing. During play the progress bar follows the controller, and once it stops
 * driving the game is won or lost. Collisions reported through Notify count a fail and play one of
 * two sounds.
 */
using System;

using UnityEngine;

namespace LanviVia
{
    public class CHudMinigame_Gyroscope : CGuiHudMinigameBase
    {
        // references
        private CGyroscopGameCtrl m_GameCtrl;
        private CGuiFailCount m_FailCount;
        private CGuiProgessBar m_ProgressBar;
        private string m_sMotorSound;

        private CGuiButton m_SoundPrevent;

        /// <summary>
        /// Screen.sleepTimeout as it was before the minigame, restored in OnEnd.
        /// </summary>
        private int m_fSleepTimeout;

        public override void OnStart()
        {
            m_sMotorSound = "mg04_14_run_DDFK2";

            m_GameCtrl = FindObjectOfType(typeof(CGyroscopGameCtrl)) as CGyroscopGameCtrl;
            CDralaviaDebug.Assert(m_GameCtrl != null, "Minigame Ctrl not found == null");
            m_GameCtrl.SetBaseMinigame = this;

            m_fSleepTimeout = Screen.sleepTimeout;
            // Stays in effect until OnEnd restores the saved value.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            base.OnStart();
        }

        public override void OnEnd()
        {
            base.OnEnd();
            Screen.sleepTimeout = m_fSleepTimeout;
        }

        public override void OnStartChild()
        {
            m_FailCount = FindObjectOfType(typeof(CGuiFailCount)) as CGuiFailCount;
            CDralaviaDebug.Assert(m_FailCount != null, "Fail count not found == null");
            m_ProgressBar = FindObjectOfType(typeof(CGuiProgessBar)) as CGuiProgessBar;
            CDralaviaDebug.Assert(m_ProgressBar != null, "Progress Bar not found == null");

            m_SoundPrevent = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "SoundPrevent").GetComponent<CGuiButton>();
            CDralaviaDebug.Assert(m_SoundPrevent != null, "Cant find SoundPrevent");
            // SoundPrevent stays disabled outside play; InitMinigameState enables it only for
            // MG_PLAY.
            SetButtonEnabled(m_SoundPrevent, false);
        }

        public override void OnGuiButtonReleased(CGuiButton _Button, String _EventIdentifier)
        {
            base.OnGuiButtonReleased(_Button, _EventIdentifier);

            if(_EventIdentifier.Equals("HELP"))
            {
                // Help restarts the game in help mode, then the button is disabled and hidden so
                // it cannot be pressed again here.
                Restart(true);
                SetButtonEnabled(m_pBtnHelp, false);
                m_pBtnHelp.RenderActive = false;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // The controller is frozen while the help sound plays, so it cannot progress or end
            // the game meanwhile.
            if (!CSoundManager.Instance.IsHelpButtonSoundPlaying())
            {
                m_GameCtrl.GameUpdate();
            }
            
            if(GetMinigameState() == eMINIGAME_STATE.MG_PLAY)
            {
                m_ProgressBar.SetProgressValue(m_GameCtrl.GetGameProgressFactor);
                // When driving ends, IsSussessfull decides the result: true means win, false means
                // lose.
                if(!m_GameCtrl.IsDriving)
                {
                    if(m_GameCtrl.IsSussessfull)
                    {
                        ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                    }
                    else
                    {
                        ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
                    }
                }
            }
        }

        protected override void InitMinigameState(eMINIGAME_STATE state)
        {
            switch(state)
            {
                case eMINIGAME_STATE.MG_INIT:
                    m_FailCount.Reset();
                    m_ProgressBar.Reset();
                    m_GameCtrl.InitNormal();
                    SetButtonEnabled(m_SoundPrevent, false);
                    break;
                case eMINIGAME_STATE.MG_PLAY:
                    SetButtonEnabled(m_SoundPrevent, true);
                    m_GameCtrl.GameStart(false);
                    // The motor sound starts when play begins and is stopped on win or lose.
                    if (m_sMotorSound != null)
                    {
                        CAudioManager.Instance.Play(m_sMotorSound, PlayType.Once);
                    }
                    if(m_Params.iMinigameId == 14)
                    {
                        CSoundManager.Instance.PlayRandomAudio("sfx_atmo_random_mg14");
                    }
                    break;

                case eMINIGAME_STATE.MG_WIN:
                case eMINIGAME_STATE.MG_LOOSE:
                    SetButtonEnabled(m_SoundPrevent, false);
                    if (m_sMotorSound != null)
                    {
                        CAudioManager.Instance.Stop(m_sMotorSound);
                    }
                    if(m_Params.iMinigameId == 14)
                    {
                        CSoundManager.Instance.PlayRandomAudio(null);
                    }
                    break;
            }
        }

        protected override void InitUseCherryCheat()
        {
            m_GameCtrl.InitCherry();
        }

        public override void Notify(String _EventIdentifier)
        {
            if (_EventIdentifier == null) return;

            CDralaviaDebug.Log("Notify: " + _EventIdentifier);

            if ( _EventIdentifier.Equals("COLLIDE") )
            {
                m_FailCount.IncreaseFail();

                // The value mod 2 picks one of two collision sounds, e.g. 37 gives 1 and so the
                // second sound.
                uint rand = CRandom.NextUint(100) % 2;
                if(rand == 0)
                {
                    PlayMGSfx("mg04_14_collision_1_DDFK2");
                }
                else
                {
                    PlayMGSfx("mg04_14_collision_2_DDFK2");
                }
            }
        }

    }
}
