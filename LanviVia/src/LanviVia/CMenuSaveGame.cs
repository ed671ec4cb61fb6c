/*
 * Drives the save-slot menu in two modes. With ModeNewGame set, every slot can be chosen, and
 * choosing a used one first asks through a yes/no requester before moving to icon selection.
 * Otherwise only used slots are enabled, and choosing one stops the music and starts the game.
 * OnStart labels and configures the slot buttons from the persistence manager's profiles and wires
 * up the requester; button releases go to HandleSlotPress, and OnDralaviaEvent handles the
 * requester's answer.
 */
using UnityEngine;
using MelveLio;

namespace LanviVia
{
  class CMenuSaveGame : CMenuBaseLogic, IDralaviaEventListener
  {
    public bool ModeNewGame
    {
      get { return m_bModeNewGame; }
      set { m_bModeNewGame = value; }
    }
    /// <summary>
    /// Defaults to new-game mode. Set it before OnStart runs, since OnStart reads it to enable
    /// slots and pick the help file.
    /// </summary>
    private bool m_bModeNewGame = true;

    private CGuiButton[] m_SlotButtons = new CGuiButton[Const.eNUM_PROFILES];
    private CGuiSpriteSelector[] m_SlotIcons = new CGuiSpriteSelector[Const.eNUM_PROFILES];

    /// <summary>
    /// Latch set when the menu leaves for icon selection, blocking later presses and YES answers;
    /// nothing in this class clears it.
    /// </summary>
    private bool m_bSlotSelected = false;

    CGuiElement m_menuRoot;
    MelveLio.CSuMYesNoDialog m_yesNoDialog;

    public CMenuSaveGame()
      : base()
    {
      GuiScene = "Scn_GuiSaveGame";
    }

    public override void OnLoad()
    {
      base.OnLoad();
    }

    public override void OnStart()
    {
      m_menuRoot = FindElement("hm_savegame");

      for(int iBtIdx = 0; iBtIdx < Const.eNUM_PROFILES; ++iBtIdx)
      {
        // The index is zero-padded, so slot 0 is found as "Btn_Slot_00" and slot 1 as
        // "Btn_Slot_01".
        string name = string.Format("Btn_Slot_{0:00}", iBtIdx);
        m_SlotButtons[iBtIdx] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, name).GetComponent<CGuiButton>();
        m_SlotIcons[iBtIdx] = m_SlotButtons[iBtIdx].GetComponent<CGuiSpriteSelector>();

        // if profile does not exist and is not in start menu
        if(! ModeNewGame && ! CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetProfile((byte)iBtIdx).IsUsed())
        {
          m_SlotButtons[iBtIdx].m_eState = CStateObjects.EState.STATE_DISABLED;
          m_SlotIcons[iBtIdx].SetVisible(false);
        }
        else
        {
          if(! CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetProfile((byte)iBtIdx).IsUsed())
          {
            m_SlotIcons[iBtIdx].SetVisible(false);
          }
          else
          {
            m_SlotIcons[iBtIdx].SetVisible(true);
            m_SlotIcons[iBtIdx].SetSpriteId((uint)CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetProfile((byte)iBtIdx).GetIconIdx());
          }
          m_SlotButtons[iBtIdx].m_eState = CStateObjects.EState.STATE_NORMAL;
        }
        // The label is localised text 1099 followed by the one-based slot number, so index 0 shows
        // that text and "1".
        CMenuBaseLogic.ChangeText(m_SlotButtons[iBtIdx], string.Format("{0} {1}", CSingleton<CDralaviaLocaManager>.GetInstance().Get(1099), (iBtIdx + 1)), 10u);
      }

      {
        m_yesNoDialog = FindElement("Requester") as MelveLio.CSuMYesNoDialog;
        m_yesNoDialog.AddDralaviaEventListener(this);
        m_yesNoDialog.SetText(1201);
        // The requester object is activated recursively before Hide is called on the dialog;
        // HandleSlotPress later brings it up with Show.
        CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Requester").SetActiveRecursively(true);
        m_yesNoDialog.Hide();

        if(ModeNewGame)
          CSoundManager.Instance.LoadHelpButtonFile(17);
        else
          CSoundManager.Instance.LoadHelpButtonFile(22);

      }

      base.OnStart();
    }
  
    public override void OnEnd()
    {
      base.OnEnd();
    }

    public override void OnUpdate()
    {
      base.OnUpdate();
    }

    public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
    {
      base.OnGuiButtonReleased(_Button, _EventIdentifier);

      // Only these three identifiers map to slots; HandleSlotPress still checks the index against
      // Const.eNUM_PROFILES.
      if(_EventIdentifier.Equals("Slot_0"))
      {
        HandleSlotPress(0);
      }
      if(_EventIdentifier.Equals("Slot_1"))
      {
        HandleSlotPress(1);
      }
      if(_EventIdentifier.Equals("Slot_2"))
      {
        HandleSlotPress(2);
      }
      if(_EventIdentifier.Equals("Back"))
      {
        menuLogic.SwitchMenu(EMenu.MAIN);
      }
    }

    private void HandleSlotPress(byte _idx)
    {
      if(_idx < Const.eNUM_PROFILES && ! m_bSlotSelected)
      {
        // The current profile index is set before branching, so both icon selection and StartGame
        // work on the pressed slot.
        CDralaviaMasterManager.Instance.Get<CPersistenceManager>().SetCurProfileIdx(_idx);

        if(m_bModeNewGame)
        // switch to icon select
        {  
          if(CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().IsUsed())
          {
            // The slot menu is hidden and disabled while the requester is open; both the YES and
            // NO handlers turn it back on.
            m_menuRoot.RenderActive = false;
            m_menuRoot.Enabled = false;

            m_yesNoDialog.Show();
          }
          else
          {
            // go on to next menu
            m_bSlotSelected = true;
            menuLogic.SwitchMenu(EMenu.ICONSELECT);
          }
        }
        else
          // start game
        {
          // This load path does not set m_bSlotSelected, so it can run again on a later press.
          CSoundManager.Instance.ChangeMusicTo(null);
          if(CGameManager.Instance != null)
          {
            CGameManager.Instance.StartGame(false);
          }
        }
      }
    }

    public void OnDralaviaEvent(object aSource, int aEventId, object aEventData)
    {
      // Only events from this menu's own requester are handled.
      if((MelveLio.CSuMYesNoDialog)aSource == m_yesNoDialog)
      {
        switch(aEventId)
        {
          case 100:   // YES
            if(! m_bSlotSelected)
            {
              m_bSlotSelected = true;
              m_yesNoDialog.Hide();
              m_menuRoot.RenderActive = true;
              m_menuRoot.Enabled = true;

              // go on to next menu
              menuLogic.SwitchMenu(EMenu.ICONSELECT);
            }
            break;

          case 101:   // NO
            m_yesNoDialog.Hide();
            m_menuRoot.RenderActive = true;
            m_menuRoot.Enabled = true;
            break;
        }
      }
    }
  }
}
