/*
 * A timed tapping minigame HUD: during play, a countdown runs, an optional drum spins and the
 * cloth movement advances. Taps on good cloths fill a lamp display until it reports success, and
 * taps on bad ones add errors until the counter ends the round. Taps arrive either directly from
 * each CCloth through ClothClicked or as "shirt" GUI button events, and both paths apply the same
 * scoring and remove the tapped cloth. The displays, cloth root and error counter are looked up in
 * OnStartChild and then used without null checks by the timer, the init reset and the tap
 * handlers; only the drum is checked.
 */
using UnityEngine;

namespace LanviVia
{   
    public class CHudMinigame_Click : CGuiHudMinigameBase
    {

        //Minigame SpecificMembers
        //------------------------------------
        private GameObject m_goDrum;
        private GameObject m_goItems;
        private CClothRoot m_ClothRoot;

        /// <summary>
        /// Rotation rate in degrees per second around the z axis; scaled by deltaTime each frame,
        /// so the drum turns 25 degrees per second.
        /// </summary>
        private Vector3 m_vRotate;
        private CHudTimeDisplay m_timeDisplay;
        private CGuiLampDisplay m_LampDisplay;
        /// <summary>
        /// Remaining seconds, written only through PlayTime so the display stays in step.
        /// </summary>
        private float m_time;

        private CErrorCounter m_ErrorCounter;

        /// <summary>
        /// Passed to the cloth root on each MG_INIT reset; HELP sets it and RESTART clears it.
        /// </summary>
        public bool m_bHelpActive;
        /// <summary>
        /// Every write, including the per-frame decrement, is forwarded to the time display, so
        /// that display must already be found before the first assignment.
        /// </summary>
        public float PlayTime
        {
            get { return m_time; }
            set
            {
                m_time = value;
                m_timeDisplay.SetTime(m_time);
            }
        }

        /// <summary>
        /// Compared with the cloth root's minigame to choose the round length at init.
        /// </summary>
        public enum Minigame
        {
            DRUM = 0,
            BALL = 1
        }

        public override void OnStart()
        {
            base.OnStart();

            // Id 7 adds six keys, for example "mg07_01_pet 1" through "mg07_02_bob 1". Id 11 adds
            // the three "mg07_01" keys plus "mg11_01_pet 1". Any other id adds none.
            switch(m_Params.iMinigameId)
            {
                case 7:
                    {
                        for(int ci = 1; ci <= 2; ++ci)
                        {
                            m_AudioFeedback.Add(string.Format("mg07_{0:00}_pet {1}",ci,1));
                            m_AudioFeedback.Add(string.Format("mg07_{0:00}_jus {1}",ci,1));
                            m_AudioFeedback.Add(string.Format("mg07_{0:00}_bob {1}",ci,1));
                        }
                    }
                    break;
                case 11:
                    {
                        m_AudioFeedback.Add(string.Format("mg07_{0:00}_pet {1}", 1, 1));
                        m_AudioFeedback.Add(string.Format("mg07_{0:00}_jus {1}", 1, 1));
                        m_AudioFeedback.Add(string.Format("mg07_{0:00}_bob {1}", 1, 1));
                        m_AudioFeedback.Add(string.Format("mg11_{0:00}_pet {1}", 1, 1));
                    }
                    break;
            }
        }

        public override void OnStartChild()
        {
            base.OnStartChild();

            m_vRotate = new Vector3(0.0f, 0.0f, 25.0f);
            // Find returns null when the drum is absent, which OnUpdate tolerates.
            m_goDrum = GameObject.Find("mg11/mg11_drum");
            m_LampDisplay = GameObject.FindObjectOfType<CGuiLampDisplay>();
            m_timeDisplay = GameObject.FindObjectOfType<CHudTimeDisplay>();
            m_ClothRoot = GameObject.FindObjectOfType<CClothRoot>();
            m_ErrorCounter = GameObject.FindObjectOfType<CErrorCounter>();

            CCloth[] cloths ;

            // Only cloths present at this call receive the back reference used to report taps.
            cloths = GameObject.FindObjectsOfType<CCloth>();

            // register this for every object
            for (int i = 0; i < cloths.Length ; ++i)
            {
                cloths[i].hudMinigameClick = this;
            }

            // Assigning the property to itself only pushes the current time into the display.
            this.PlayTime = PlayTime; // update time
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            

            eMINIGAME_STATE currentState = this.CurState;

            // Only MG_PLAY has per-frame work here; other states rely on the base update alone.
            switch (currentState)
            {
                case eMINIGAME_STATE.MG_PLAY:
                    {
                       
                        if (m_goDrum != null)
                        {
                            m_goDrum.transform.Rotate(m_vRotate * Time.deltaTime);
                        }

                       // Time can drop below zero within one frame: with 0.01 s left and a 0.02 s
                       // frame, PlayTime becomes -0.01 and the round is lost on that same frame.
                       PlayTime -= Time.deltaTime;

                       // Cloth movement is advanced only while in play, so it freezes on win or
                       // loss.
                       m_ClothRoot.OnUpdate();

                        // The warning loop is started once when under five seconds remain. The
                        // IsPlaying check keeps it from restarting every frame.
                        if( PlayTime < 5.0f && !CAudioManager.Instance.IsPlaying("mg_univ_timer_DDFK2") )
                        {
                            CAudioManager.Instance.Play("mg_univ_timer_DDFK2", PlayType.Loop);
                        }

                       if (PlayTime < 0.0f)
                       {
                            // The looping warning is stopped before the state change so it does
                            // not keep playing after the loss.
                            CAudioManager.Instance.Stop("mg_univ_timer_DDFK2");
                            ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
                       }
                    }
                    break;
            }
        }

        protected override void InitMinigameState(eMINIGAME_STATE state)
        {
            base.InitMinigameState(state);

             switch(state)
             {
                 // Resets lamps, cloths and errors before setting the round time.
                 case eMINIGAME_STATE.MG_INIT:
                     {
                         // reset items
                         m_LampDisplay.Reset();
                         m_ClothRoot.Reset(m_bHelpActive);
                         m_ErrorCounter.Reset();

                         // The drum variant gets 180 seconds, the other variant 150.
                         PlayTime = m_ClothRoot.minigame == CHudMinigame_Click.Minigame.DRUM ? 180 : 150;
                     }
                     break;             
             }
        }

        /// <summary>
        /// Each tapped cloth is removed whether it was right or wrong, and taps outside play are
        /// ignored.
        /// </summary>
        public void ClothClicked(CCloth cloth)
        {
            if (this.GetMinigameState() == eMINIGAME_STATE.MG_PLAY)
            {
                // On a good tap, the success check comes after the count increase, so the tap that
                // completes the lamps switches to MG_WIN instead of playing the positive sound.
                if (cloth.positiv)
                {
                    
                    m_LampDisplay.IncreaseCount(true);
                    m_ClothRoot.Accellerate();
                    if (m_LampDisplay.IsSucccess())
                    {
                        ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                    }
                    else
                    {
                        CAudioManager.Instance.Play("mg_univ_positive");
                    }
                }
                else
                {
                    CAudioManager.Instance.Play("mg_univ_negative");
                   // IncreaseError returning true ends the round as lost.
                   if(m_ErrorCounter.IncreaseError() )
                       ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
                }

                // The cloth is removed even after a win or loss in the same tap.
                m_ClothRoot.RemoveCloth(cloth);
            }
        }

        /// <summary>
        /// Besides RESTART and HELP, handles "shirt" buttons with the same scoring as ClothClicked.
        /// Here the positive sound plays even on the winning tap.
        /// </summary>
        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            // A normal restart clears help before the base handler restarts the round.
            if (_EventIdentifier.Equals("RESTART"))
            {
                m_bHelpActive = false;
            }
            base.OnGuiButtonReleased(_Button, _EventIdentifier);

            // Checked after the base handler, so the state seen is the one left by that handler.
            if ((this.GetMinigameState() == eMINIGAME_STATE.MG_PLAY) && _EventIdentifier == "shirt")
            {   
                // Finds the CCloth on the button itself or on one of its parents.
                CCloth cloth = _Button.GetComponentInParent<CCloth>();
                
                if (cloth.positiv)
                {
                    CAudioManager.Instance.Play("mg_univ_positive");
                    m_LampDisplay.IncreaseCount(true);
                    m_ClothRoot.Accellerate();
                    if (m_LampDisplay.IsSucccess())
                    {
                        ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                    }
                }
                else
                {
                    CDralaviaDebug.Log("Play neg");
                    CAudioManager.Instance.Play("mg_univ_negative");
                    if (m_ErrorCounter.IncreaseError())
                        ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
                }
                
                m_ClothRoot.RemoveCloth(cloth);               

        }
            else if (_EventIdentifier == "HELP")
            {
                m_bHelpActive = true;
                // Help restarts the round with help on and disables the help button, so it can be
                // used only once per round.
                Restart(false);


                // The button is both disabled and no longer drawn as active.
                CGuiLogicBase.SetButtonEnabled(m_pBtnHelp, false);
                m_pBtnHelp.RenderActive = false;
            }

        }

        }

}
