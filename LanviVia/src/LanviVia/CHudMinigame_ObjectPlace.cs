/*
 * Runs a matching minigame in which the player taps an item button and then a slot button. A slot
 * accepts the item only if the slot is still unfilled and its m_itemType matches; then the slot is
 * shown and the item removed. A wrong tap adds to the optional fail counter, which can end the
 * game as lost. When every item is empty the game is won. OnStartChild collects the items, slots,
 * help signals and fail counter from the scene. The help button moves the two help signals onto an
 * item and a matching open slot.
 */
using System;
using System.Text;

using UnityEngine;

using Object = UnityEngine.Object;
using StringBuilder = System.Text.StringBuilder;

namespace LanviVia
{
    public class CHudMinigame_ObjectPlace : CGuiHudMinigameBase
    {
        /// <summary>
        /// Value TimeToHelp is reset to on INIT and after each use of help.
        /// </summary>
        private float m_fTimeToHelp = 30.0f;

        private CItem m_CItem;
        public CItem Item
        {
            get { return m_CItem; }
            set { m_CItem = value; }
        }

        private CItem[] m_CItems;
        private CSlot[] m_Slots;

        private string pickSound, dropSound;
        /// <summary>
        /// Set only for minigame ids 3 and 5.
        /// </summary>
        private string[] wrongSound;

        private CHelpSignal[] m_HelpSignals;

        private CGuiFailCount m_failCounter;

        public override void OnStart()
        {
            base.OnStart();

            switch (m_Params.iMinigameId)
            {
                case 3:
                    pickSound = "mg03_pickup_DDFK2";
                    dropSound = "mg03_drop_DDFK2";
                    wrongSound = new string[] { "mg03_wrong_DDFK2", "mg03_wrong2_DDFK2", "mg03_wrong3_DDFK2" };
                    break;
                case 5:
                    pickSound = "mg05_pickup_DDFK2";
                    dropSound = "mg05_drop_DDFK2";
                    wrongSound = new string[] { "mg05_wrong_DDFK2" };
                    break;
            }

            // Added for every id: i = 3 gives "mg03_03_pet 1".
            for (int i = 1; i <= 4; i++)
            {
                m_AudioFeedback.Add("mg03_" + String.Format("{0:00}", i) + "_pet " + 1);
            }
        }

        public override void OnStartChild()
        {
            base.OnStartChild();

            //find items and slots
            m_CItems = Object.FindObjectsOfType<CItem>();
            m_Slots = Object.FindObjectsOfType<CSlot>();

            m_HelpSignals = Object.FindObjectsOfType<CHelpSignal>();

            // Optional; each use checks it for null.
            m_failCounter = Object.FindObjectOfType<CGuiFailCount>();

            SetHelpSignalsActive(false);
        }

        /// <summary>
        /// True when every item is empty, and also when there are no items.
        /// </summary>
        bool AllEmpty()
        {
            foreach(CItem item in m_CItems)
            {
                if (!item.Empty) return false;
            }

            return true;
        }

        protected override void InitMinigameState(eMINIGAME_STATE state)
        {
            base.InitMinigameState(state);
            switch (state)
            {
                case eMINIGAME_STATE.MG_INIT:
                    {
                        // INIT resets the help timer and fail counter, drops any selection, hides
                        // all slots and resets every item.
                        TimeToHelp = m_fTimeToHelp;

                        if (m_failCounter != null) m_failCounter.Reset();

                        if (Item != null)
                        {
                            Item.Selected = false;
                            Item = null;
                        }

                        foreach (CSlot slot in m_Slots)
                        {
                            slot.RenderSlot = false;
                        }
                        foreach (CItem item in m_CItems)
                        {
                            item.Reset();
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonReleased(_Button, _EventIdentifier);

            if (_EventIdentifier.StartsWith("ITEM"))
            {
                // The previous selection is always dropped. Tapping an empty item therefore just
                // leaves nothing selected.
                if (Item != null)
                {
                    Item.Selected = false;
                    Item = null;
                }

                CItem item = _Button.GetComponent<CItem>();
                if (!item.Empty)
                {
                    item.Selected = true;
                    Item = item;

                    CAudioManager.Instance.Play(pickSound);
                }

                SetHelpSignalsActive(false);

            }
            else if (_EventIdentifier.StartsWith("SLOT") && Item != null)
            {
                CSlot slot = _Button.GetComponent<CSlot>();

                // A slot that is already shown refuses a second item even if the types match.
                if (!slot.RenderSlot && slot.m_itemType == Item.m_itemType)
                {
                    slot.RenderSlot = true;
                    Item.RemoveItem();

                    CAudioManager.Instance.Play(dropSound);
                }
                else
                {
                    if (m_failCounter != null)
                    {
                        m_failCounter.IncreaseFail();
                        if (m_failCounter.IsFailed())
                        {
                            ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
                        }
                    }

                    // Range with int bounds excludes the maximum, so for id 3 the index is 0 to 2.
                    CAudioManager.Instance.Play(wrongSound[UnityEngine.Random.Range(0, wrongSound.Length)]);
                }

                // The selection is cleared after both right and wrong drops.
                Item.Selected = false;
                Item = null;

                // The win check runs after every slot tap.
                if (AllEmpty())
                {
                    ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                }

                SetHelpSignalsActive(false);
            }
            else if (_EventIdentifier.Equals("HELP"))
            {
                // Using help also resets the help timer and disables and hides the help button.
                TimeToHelp = m_fTimeToHelp;

                UseHelp();
                CGuiLogicBase.SetButtonEnabled(m_pBtnHelp, false);
                ((CGuiElement)m_pBtnHelp).RenderActive = false;
            }
        }

        /// <summary>
        /// Makes up to ten random picks and skips empty items. If all ten miss, it takes the first
        /// non-empty item in array order. It returns null only when all items are empty.
        /// </summary>
        private CItem GetRandomItem()
        {
            CItem item = null;
            int i = 0;
            while (item == null && i < 10)
            {
                item = m_CItems[UnityEngine.Random.Range(0, m_CItems.Length)];

                if (item.Empty) item = null;
                i++;
            }

            if (item == null)
            {
                foreach (CItem _item in m_CItems)
                {
                    if (!_item.Empty)
                    {
                        item = _item;
                        break;
                    }
                }
            }

            return item;
        }

        private void UseHelp()
        {
            // The current selection takes priority over a random item.
            CItem item = Item == null ? GetRandomItem() : Item;
            Vector3 itemPos = item.transform.position;
            itemPos.z = 5.0f;
            m_HelpSignals[0].transform.position = itemPos;

            foreach (CSlot slot in m_Slots)
            {
                // When several open slots match, the signal ends at the last one in array order.
                // If none match, signal 1 stays where it was.
                if (!slot.RenderSlot && slot.m_itemType == item.m_itemType)
                {
                    m_HelpSignals[1].transform.position = slot.transform.position;
                }
            }

            SetHelpSignalsActive(true);
        }

        /// <summary>
        /// Shows or hides every help signal's game object together.
        /// </summary>
        private void SetHelpSignalsActive(bool active)
        {
            foreach (CHelpSignal signal in m_HelpSignals)
            {
                signal.gameObject.SetActive(active);
            }
        }
    }
}
