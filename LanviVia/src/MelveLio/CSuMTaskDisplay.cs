/*
 * GUI element holding a quest text component, a task-selector flag and a quest handler reference,
 * which deactivates its own game object once Start has run. Its button-event handler and Update
 * override have empty bodies, so Update does not call the base logic.
 */
namespace MelveLio {
    using LanviVia;
    using UnityEngine;


    [dralaviaCreateWrapper]
    public class CSuMTaskDisplay : CGuiElement  {
        public CGuiTextComponent m_QuestText;
        public bool m_bTaskSelector;
        int m_iCurQuest;
        CQuestDataHandler m_QuestHandler;

        public override void Start() {
            base.Start();
            // Runs after base.Start, so the element stays hidden until something activates it.
            gameObject.SetActive(false);
        }

        // 
        // Event handler for gui button events
        //
        public override void OnGuiButtonEvent(  CGuiButton _Button,
                                                CStateObjects.EState _eState,
                                                string _EventIdentifier) {
        }

        private void UpdateQuest() {
        }

        private void ChangeText(CGuiTextComponent comp, string text) {
        }

        private void ChangeColor(CGuiTextComponent comp, bool bSel) {
        }

        //
        // Base Overrides
        //
        public override void Update() {
        }
    }
}
