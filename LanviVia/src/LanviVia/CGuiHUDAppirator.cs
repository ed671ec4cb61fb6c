/*
 * Counts frame time while the prompt is enabled but hidden, shows it when the trigger interval is
 * reached, and handles its rate, later and disable buttons. Visible, enabled and disabled states
 * are static, so every instance shares them, while elapsed time belongs to each instance. A
 * permanent disable writes a PlayerPrefs key that OnStart checks on the next run. While the prompt
 * shows, the shared CGuiButton priority limit is raised to 4, otherwise set to -99999.
 */
using UnityEngine;

namespace LanviVia
{
	/// <summary>
	/// The Appirator thingy (worlds dirtiest advert button). Triggers after a certain amount of gametime passed
	/// </summary>
	public class CGuiHUDAppirator : CGuiLogicBase
	{
		public CGuiHUDAppirator()
		{
            GuiScene = "Scn_Appirator"; 
		}

		public override void OnStart()
		{
			base.OnStart();
            SetVisible(true); 

			// Either the in-memory flag or the stored key skips button setup and hides the screen;
			// only the key's existence is checked, not its value.
			bool disable = false;
				
			if (PlayerPrefs.HasKey("DisableAppirator"))
				disable = true;
			
			if(DisabledRating || disable)
			{
				DisableRatingTool(true);
                return;
			}

			// These identifiers must match the strings compared in OnGuiButtonReleased.
			CGuiButton pRateButton = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Rate").GetComponent<CGuiButton>();
			SetButtonIdentifier(pRateButton, "RATE_NOW");

			pRateButton = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Later").GetComponent<CGuiButton>();
			SetButtonIdentifier(pRateButton, "RATE_LATER");

			pRateButton = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_No").GetComponent<CGuiButton>();
			SetButtonIdentifier(pRateButton, "RATE_DISABLE");
            // The screen starts hidden and is kept across scene loads.
            GuiScreens[0].RenderActive(false);
            Object.DontDestroyOnLoad(GuiScreens[0].gameObject);

		}

		public override void OnGuiButtonReleased( CGuiButton _Button, string _EventIdentifier )
		{
			base.OnGuiButtonReleased(_Button, _EventIdentifier);

			// Rating picks between two store URLs by CBTGameInit.smAmazonVersion, then disables
			// permanently. Later disables only for this session, since no key is written.
			if(_EventIdentifier.Equals("RATE_NOW"))
			{
				if(CBTGameInit.smAmazonVersion)
				{
					Application.OpenURL("amzn://apps/android?p=com.example.ratedgame");
				}
				else
				{
					Application.OpenURL("market://details?id=com.example.ratedgame");
				}
				DisableRatingTool(true);
			}
			else if(_EventIdentifier.Equals("RATE_LATER"))
			{
				AppiratorVisible = false;
				DisableRatingTool(false);
			}
			else if(_EventIdentifier.Equals("RATE_DISABLE"))
			{
				DisableRatingTool(true);
			}
		}

		private void DisableRatingTool(bool _bAllwayes)
		{
			// Setting DisabledRating also clears the shared visible and enabled flags; with
			// _bAllwayes the choice is stored in PlayerPrefs.
			this.GuiScreens[0].RenderActive(false);
			this.GuiScreens[0].Enabled(false);
			DisabledRating = true;

			if(_bAllwayes)
				PlayerPrefs.SetInt("DisableAppirator", 1);

            CGuiButton.s_iPrioOverLimit = -99999;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if(DisabledRating)
				return;

			if(AppiratorEnabled)
			{
				// Time accrues only while hidden. On reaching the trigger, the interval is
				// subtracted until the remainder is below it; e.g. 1250 s elapsed with a 1200 s
				// trigger leaves 50 s.
				if(!AppiratorVisible)
					m_fElapsedTime += Time.deltaTime;

				if(m_fElapsedTime >= m_fTriggerTime)
				{					
					while(m_fElapsedTime >= m_fTriggerTime)
					{
						m_fElapsedTime -= m_fTriggerTime;
					}

					AppiratorVisible = true;
				}
			}

			// Render state is re-applied each frame unless rating is disabled, in which case
			// OnUpdate has already returned.
			if(GuiScreens[0] != null)
				GuiScreens[0].RenderActive( AppiratorEnabled && AppiratorVisible );

			if (AppiratorVisible)
            {
                CGuiButton.s_iPrioOverLimit = 4;
            }
            else
            {
                CGuiButton.s_iPrioOverLimit = -99999;
            }
		}

		/// <summary>
		/// Static, so it affects every instance; each switch is also logged at error level.
		/// </summary>
		public static bool AppiratorEnabled
		{
			get
			{
				return appEnabled;
			}

			set 
			{
				appEnabled = value;

				CDralaviaDebug.LogError("APPARATOR SWITCH TO: " + appEnabled.ToString());
			}
		}
		public static bool AppiratorVisible
		{
			get 
			{
				return appVisible;
			}

			private set 
			{ 
				appVisible = value;   
			}
		}		

		private static bool DisabledRating
		{
			get { return disableRatingTool; }
			set 
			{ 
				disableRatingTool = value;
				AppiratorVisible = false;
				AppiratorEnabled = false;
			}
		}

		private float m_fElapsedTime = 0;
		/// <summary>
		/// Trigger interval in seconds, twenty minutes of enabled, hidden time.
		/// </summary>
		private float m_fTriggerTime = 20 * 60f;

		private static bool appVisible 	= false;
		private static bool appEnabled 	= false;
		private static bool disableRatingTool = false;

    }

}
