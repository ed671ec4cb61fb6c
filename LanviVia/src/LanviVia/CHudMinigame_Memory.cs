/*
 * Runs a repeat-the-sequence memory game as a per-frame state machine. Each round appends one
 * random entry to a growing list of button/item/sound triples, replays the whole list by lighting
 * items and playing their sounds, then lets the player press buttons. Each release is checked
 * against the next unconfirmed entry. Button releases only record the pressed button, and OnUpdate
 * consumes that record while in the reproduce mode. A correct full replay adds one success to the
 * lamp display and starts the next round; the lamp display reporting success ends the game with a
 * win, and the first wrong press ends it with a loss after a short delay.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

namespace LanviVia
{
    public class CHudMinigame_Memory : CGuiHudMinigameBase
    {
        /// <summary>
        /// Modes of the round state machine in OnUpdate. Rounds mostly move through them in
        /// declaration order, with MODE_SUCCESS looping back to MODE_INIT_ROUND and the two delay
        /// modes ending the game.
        /// </summary>
        private enum eMODE
        {
            MODE_INITIAL = -1,
            MODE_INIT_ROUND,
            MODE_INIT_ROUND_DELAY,

            MODE_SAMPLE_LISTEN,
            MODE_SAMPLE_DELAY,

            MODE_SHOW,
            MODE_WAIT,

            MODE_SAMPLE_REPEAT,
            MODE_REPRODUCE,

            MODE_SUCCESS,

            MODE_DELAY_LOSE,
            MODE_DELAY_WIN
        }

        /// <summary>
        /// Per-entry progress. During the replay an entry goes from WAIT through TRIGGER, SOUND and
        /// DELAY to REPRODUCE, and during input it goes from REPRODUCE to DONE once its button is
        /// pressed.
        /// </summary>
        private enum eSEQUENCESTATE
        {
            WAIT = 0,

            // Aktiviere Button/Item
            TRIGGER,
            // Wiedergabe des Sounds
            SOUND,
            // Verzögerung des Ausschaltens
            DELAY,
            // Beginne Reproduzieren
            REPRODUCE,

            // Alles okay,
            DONE,
        }

        /// <summary>
        /// One step of the sequence. The button, item and sound come from the same index of three
        /// parallel arrays, so pressing pButton corresponds to showing pItem and playing pSound.
        /// </summary>
        private class sSequence
        {
            /// <summary>
            /// Countdown in seconds for the DELAY state: 1.0 when the entry has no sound, 0.25
            /// after its sound has ended.
            /// </summary>
            public float fDelay = 0.0f;

            public CGuiButton pButton = null;
            public CGuiElement pItem = null;
            public string pSound = null;

            /// <summary>
            /// Starts at DONE; InitSequence sets every entry to WAIT before a replay.
            /// </summary>
            public eSEQUENCESTATE eState = eSEQUENCESTATE.DONE;
        }


        private eMODE m_eMode = eMODE.MODE_INITIAL;
        /// <summary>
        /// Seconds waited twice per round: before the "watch" prompt and again between that prompt
        /// and the replay.
        /// </summary>
        private float m_fInitRoundDelay = 1.25f;

        private CButtonHelper m_ButtonHelper = null;
        private CGuiLampDisplay m_LampDisplay = null;
        private CMemoryItemHandler m_ItemHandler = null;

        private float m_fInitRoundDelayTimer = 0.0f;

        /// <summary>
        /// Null until the first round after MG_INIT. It is kept across rounds, so each round
        /// replays every earlier entry plus one new one.
        /// </summary>
        private List<sSequence> m_Sequence = null;

        /// <summary>
        /// Button released during MODE_REPRODUCE that has not been checked yet. OnGuiButtonReleased
        /// sets it and UpdateSequenceReproduce clears it after comparing. It is also cleared at the
        /// start of each round, so a release from an earlier round never counts.
        /// </summary>
        private CGuiButton m_pLastReproduceButton = null;

        /// <summary>
        /// Seconds between deciding the outcome and changing to MG_WIN or MG_LOOSE. It is set to
        /// 0.5 on MG_INIT and not reset between rounds.
        /// </summary>
        private float m_fWinLoseDelay = 0.0f;

        // Use this for initialization
        public override void OnStart()
        {
            base.OnStart();
            // Registers 27 feedback clip names, three per number from 01 to 09; for example, i = 3
            // gives "mg09_03_pet 1".
            for (int i = 1; i <= 9; i++)
            {
                m_AudioFeedback.Add(string.Format("mg09_{0:00}_pet 1", i));
                m_AudioFeedback.Add(string.Format("mg09_{0:00}_jus 1", i));
                m_AudioFeedback.Add(string.Format("mg09_{0:00}_bob 1", i));
            }
        }


        public override void OnStartChild()
        {
            base.OnStartChild();

            m_ButtonHelper = FindObjectOfType<CButtonHelper>();
            CDralaviaDebug.Assert(m_ButtonHelper != null, "Button Helper not found == null");
            m_ButtonHelper.Init();

            m_LampDisplay = FindObjectOfType<CGuiLampDisplay>();
            CDralaviaDebug.Assert(m_LampDisplay != null, "Lamp Display not fond");
            m_LampDisplay.Init();
            m_LampDisplay.SetMaxFailed(1);

            m_ItemHandler = FindObjectOfType<CMemoryItemHandler>();
            CDralaviaDebug.Assert(m_ItemHandler != null, "Item Handler not fond");
            m_ItemHandler.Init();

            CDralaviaDebug.Assert(m_ItemHandler.m_Items != null, "Item Handler has no items");
            CDralaviaDebug.Assert(m_ItemHandler.m_ItemSounds != null, "Item Handler has no sounds");
            CDralaviaDebug.Assert(m_ButtonHelper.m_GameButtons != null, "Button Handler has no buttons");

            // Buttons, items and sounds are looked up with one shared index in InitSequence and
            // OnGuiButtonReleased, so the three arrays must have equal length.
            CDralaviaDebug.Assert(m_ItemHandler.m_Items.Length == m_ButtonHelper.m_GameButtons.Length, "Item and Button Length mismatch");
            CDralaviaDebug.Assert(m_ItemHandler.m_Items.Length == m_ItemHandler.m_ItemSounds.Length, "Item and Sound Length mismatch");
        }


        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonReleased(_Button, _EventIdentifier);

            // Outside MODE_REPRODUCE releases are not recorded, so presses during the replay or
            // the prompts never count as answers.
            if (m_eMode == eMODE.MODE_REPRODUCE)
            {
                // GetIdx gives -1 for a button that is not a game button, such as the help button,
                // and such buttons are ignored here.
                int idx = m_ButtonHelper.GetIdx(_Button);
                if (idx != -1)
                {
                    m_pLastReproduceButton = _Button;
                    // If two buttons are released before the next OnUpdate, only the later one is
                    // kept and checked.
                    PlayMGSfx(m_ItemHandler.m_ItemSounds[idx]);
                }
            }

            if(_EventIdentifier.Equals("HELP"))
            {
                Restart(true);
                CGuiLogicBase.SetButtonEnabled(m_pBtnHelp, false);
                m_pBtnHelp.RenderActive = false;
            }
        }

        // Update is called once per frame
        public override void OnUpdate()
        {
            base.OnUpdate();

            // Rounds advance only while playing; in any other state the mode and timers stay
            // frozen.
            if (CurState != eMINIGAME_STATE.MG_PLAY)
                return;

            switch (m_eMode)
            {
                case eMODE.MODE_INIT_ROUND:

                    // Checked before building a new round, so after the final success no further
                    // sequence is shown and the game goes to the win delay instead.
                    if (m_LampDisplay.IsSucccess() == false)
                    {
                        m_pLastReproduceButton = null;
                        InitSequence();

                        m_fInitRoundDelayTimer = m_fInitRoundDelay;
                        m_eMode = eMODE.MODE_INIT_ROUND_DELAY;
                    }
                    else
                    {
                        m_eMode = eMODE.MODE_DELAY_WIN;
                    }

                    break;

                case eMODE.MODE_INIT_ROUND_DELAY:

                    // Frame-time countdown; resetting the timer to 0 afterwards keeps a negative
                    // leftover out of later use.
                    m_fInitRoundDelayTimer -= Time.deltaTime;
                    if (m_fInitRoundDelayTimer <= 0.0f)
                    {
                        m_fInitRoundDelayTimer = 0.0f;

                        // Help and pause stay disabled while the spoken prompt plays and are
                        // enabled again in MODE_SAMPLE_LISTEN once IsTakeFilePlaying reports it
                        // has finished.
                        SetHelpPauseDisabled(true);

                        // "Schau dir die Reihenfolge an"
                        CSoundManager.Instance.PlayTakeFile(110 + (int)CRandom.NextUint(4), false);
                        m_eMode = eMODE.MODE_SAMPLE_LISTEN;

                    }

                    break;

                case eMODE.MODE_SAMPLE_LISTEN:
                    if (CSoundManager.Instance.IsTakeFilePlaying() == false)
                    {
                        SetHelpPauseDisabled(false);

                        m_fInitRoundDelayTimer = m_fInitRoundDelay;
                        m_eMode = eMODE.MODE_SAMPLE_DELAY;
                    }

                    break;

                case eMODE.MODE_SAMPLE_DELAY:

                    m_fInitRoundDelayTimer -= Time.deltaTime;
                    if (m_fInitRoundDelayTimer <= 0.0f)
                    {
                        m_fInitRoundDelayTimer = 0.0f;
                        m_eMode = eMODE.MODE_SHOW;
                    }

                    break;

                case eMODE.MODE_SHOW:

                    // UpdateSequencePlay advances the replay one step per call and returns true
                    // once every entry has reached REPRODUCE.
                    if (UpdateSequencePlay())
                    {
                        m_eMode = eMODE.MODE_WAIT;
                    }
                    break;

                // MODE_WAIT lasts a single frame: it starts the "do it yourself" prompt and moves
                // on immediately.
                case eMODE.MODE_WAIT:

                    SetHelpPauseDisabled(true);
                    // "Jetzt machst du es selber"
                    CSoundManager.Instance.PlayTakeFile(114 + (int)CRandom.NextUint(4), false);
                    m_eMode = eMODE.MODE_SAMPLE_REPEAT;
                    break;

                case eMODE.MODE_SAMPLE_REPEAT:

                    if (CSoundManager.Instance.IsTakeFilePlaying() == false)
                    {
                        SetHelpPauseDisabled(false);

                        // Buttons are enabled only after the prompt has finished, and the feedback
                        // clips are switched on for the input phase alone.
                        m_ButtonHelper.Play();

                        m_eMode = eMODE.MODE_REPRODUCE;
                        m_bAudioFeedbackActive = true;
                    }

                    break;

                case eMODE.MODE_REPRODUCE:

                    // Returns true when no entry is left in REPRODUCE, meaning all were pressed in
                    // order. A wrong press instead sets MODE_DELAY_LOSE inside the call and
                    // returns false, so this branch does not overwrite that mode.
                    if (UpdateSequenceReproduce())
                    {
                        m_ButtonHelper.Disable();

                        m_bAudioFeedbackActive = false;

                        m_eMode = eMODE.MODE_SUCCESS;
                    }

                    break;

                case eMODE.MODE_DELAY_LOSE:
                case eMODE.MODE_DELAY_WIN:
                {
                    // Shared countdown for both outcomes. The strict < 0 test means the state
                    // changes on the first frame after m_fWinLoseDelay drops below zero.
                    m_fWinLoseDelay -= Time.deltaTime;
                    if (m_fWinLoseDelay < 0.0f)
                    {
                        ChangeMinigameState((m_eMode == eMODE.MODE_DELAY_WIN) ? eMINIGAME_STATE.MG_WIN : eMINIGAME_STATE.MG_LOOSE);
                    }

                    break;
                }


                case eMODE.MODE_SUCCESS:

                    // One lamp per completed round; MODE_INIT_ROUND then checks IsSucccess to
                    // choose between the next round and the win.
                    m_LampDisplay.IncreaseCount(true);
                    m_eMode = eMODE.MODE_INIT_ROUND;

                    CAudioManager.Instance.Play(m_pSfxPositive, PlayType.Once, 0.5f);

                    break;
            }
        }

        protected override void InitMinigameState(eMINIGAME_STATE state)
        {
            switch (state)
            {
                case eMINIGAME_STATE.MG_INIT:
                    m_pLastReproduceButton = null;
                    // Dropping the list makes the next InitSequence start over with a fresh
                    // two-entry sequence.
                    m_Sequence = null;

                    m_fWinLoseDelay = 0.5f;

                    m_ButtonHelper.Init();
                    m_ItemHandler.Init();
                    m_LampDisplay.Reset();

                    break;

                case eMINIGAME_STATE.MG_PLAY:
                    // Entering MG_PLAY restarts the round loop from MODE_INIT_ROUND, whatever mode
                    // was active before.
                    m_eMode = eMODE.MODE_INIT_ROUND;
                    break;

                case eMINIGAME_STATE.MG_PREWIN:
                case eMINIGAME_STATE.MG_WIN:
                case eMINIGAME_STATE.MG_LOOSE:
                    m_ButtonHelper.Disable();
                    break;
            }
        }

        protected override void InitUseCherryCheat()
        {
            m_LampDisplay.EnableCheat();
        }

        /// <summary>
        /// Builds the sequence for a round. On the first round after MG_INIT it creates the list
        /// with one random entry, and every round then appends one more, so rounds replay 2, 3, 4
        /// and more entries. Indices may repeat, so the same button can appear several times. All
        /// entries, old ones included, are reset to WAIT so the full list replays from the start.
        /// </summary>
        private void InitSequence()
        {

            sSequence seq = null;
            uint rndIdx;

            if (m_Sequence == null)
            {
                m_Sequence = new List<sSequence>();

                seq = new sSequence();
                // One random index selects the matching button, item and sound from the parallel
                // arrays.
                rndIdx = CRandom.NextUint((uint)m_ItemHandler.m_Items.Length);

                seq.pButton = m_ButtonHelper.m_GameButtons[rndIdx];
                seq.pItem = m_ItemHandler.m_Items[rndIdx];
                seq.pSound = m_ItemHandler.m_ItemSounds[rndIdx];

                m_Sequence.Add(seq);
            }

            seq = new sSequence();
            rndIdx = CRandom.NextUint((uint)m_ItemHandler.m_Items.Length);

            seq.pButton = m_ButtonHelper.m_GameButtons[rndIdx];
            seq.pItem = m_ItemHandler.m_Items[rndIdx];
            seq.pSound = m_ItemHandler.m_ItemSounds[rndIdx];

            m_Sequence.Add(seq);

            foreach (sSequence seqItem in m_Sequence)
            {
                seqItem.eState = eSEQUENCESTATE.WAIT;

            }

        }

        /// <summary>
        /// Advances the replay by one step per frame. It walks the list in order, handles the first
        /// entry not yet in REPRODUCE or DONE, and returns false, so entries play strictly one
        /// after another. It returns true only when every entry has passed DELAY, which also holds
        /// for an empty list. Example for one entry with a sound: frame 1 moves WAIT to TRIGGER,
        /// frame 2 shows the item and starts the sound, then SOUND waits for it to stop, hides the
        /// item, and a 0.25 s DELAY leads to REPRODUCE.
        /// </summary>
        private bool UpdateSequencePlay()
        {

            foreach (sSequence seq in m_Sequence)
            {
                switch (seq.eState)
                {
                    case eSEQUENCESTATE.WAIT:

                        seq.eState = eSEQUENCESTATE.TRIGGER;
                        return false;

                    case eSEQUENCESTATE.TRIGGER:

                        seq.eState = eSEQUENCESTATE.SOUND;

                        CGuiLogicBase.SetElementEnabled(seq.pItem, true);
                        PlayMGSfx(seq.pSound);

                        return false;

                    case eSEQUENCESTATE.SOUND:

                        // Without a sound the item stays visible for a fixed 1 second instead of
                        // waiting on playback, and DELAY hides it when the countdown ends.
                        if (seq.pSound == null || seq.pSound.Length == 0)
                        {
                            seq.fDelay = 1.0f;
                            seq.eState = eSEQUENCESTATE.DELAY;
                        }
                        else
                        {
                            if (CAudioManager.Instance.IsPlaying(seq.pSound) == false)
                            {
                                // The item is hidden as soon as its sound stops; the 0.25 s delay
                                // is a gap before the next entry lights up.
                                CGuiLogicBase.SetElementEnabled(seq.pItem, false);

                                seq.fDelay = 0.25f;
                                seq.eState = eSEQUENCESTATE.DELAY;
                            }

                        }

                        return false;

                    case eSEQUENCESTATE.DELAY:

                        seq.fDelay -= Time.deltaTime;
                        if (seq.fDelay <= 0.0f)
                        {
                            CGuiLogicBase.SetElementEnabled(seq.pItem, false);
                            seq.eState = eSEQUENCESTATE.REPRODUCE;
                        }

                        return false;

                    case eSEQUENCESTATE.REPRODUCE:
                        break;

                    case eSEQUENCESTATE.DONE:
                        break;

                }
            }

            return true;

        }

        /// <summary>
        /// Checks the player's answers one press at a time. The first entry still in REPRODUCE is
        /// the one expected next, and the most recently released button is compared to its button.
        /// A match marks the entry DONE, while a mismatch disables the buttons and starts the lose
        /// delay; either way the press is consumed, and with no press yet the method just waits. It
        /// returns true once no entry is in REPRODUCE, meaning all were matched in order.
        /// </summary>
        private bool UpdateSequenceReproduce()
        {

            foreach (sSequence seq in m_Sequence)
            {
                switch (seq.eState)
                {
                    case eSEQUENCESTATE.REPRODUCE:

                        if (m_pLastReproduceButton != null)
                        {
                            // The comparison is by reference, so the entry's own button object
                            // must be pressed, and repeated entries each need their own press.
                            if (m_pLastReproduceButton == seq.pButton)
                            {
                                seq.eState = eSEQUENCESTATE.DONE;
                            }
                            else
                            {
                                m_ButtonHelper.Disable();

                                m_eMode = eMODE.MODE_DELAY_LOSE;
                            }

                            m_pLastReproduceButton = null;
                        }

                        return false;

                    case eSEQUENCESTATE.WAIT:
                        break;
                    case eSEQUENCESTATE.TRIGGER:
                        break;
                    case eSEQUENCESTATE.SOUND:
                        break;
                    case eSEQUENCESTATE.DELAY:
                        break;
                    case eSEQUENCESTATE.DONE:
                        break;
                }
            }

            return true;
        }
    }
}
