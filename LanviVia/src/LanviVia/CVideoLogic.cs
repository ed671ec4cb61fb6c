using System;
using UnityEngine;
using LanviVia;

namespace LanviVia
{
	/// <summary>
	/// CVideoLogicParams
	/// </summary>
	public class CVideoLogicParams : CLogicParams
	{
		public CVideoLogic.EConfig configuration = CVideoLogic.EConfig.NONE;
		public CVideoLogicParams(){}
	}
	
	/// <summary>
	/// CVideoLogic -> allows the playing of videos inside ngui
	/// </summary>
	public class CVideoLogic : CLogicGui
	{
		public enum EConfig
		{
			NONE = -1,
			CUTSCENE_02 = 0, // Betrunkene schaffen
			CUTSCENE_06 = 1, // Auto ist weg + Blech am Schaufenster
			CUTSCENE_12 = 2, // Alberto aus dem Koma aufgewacht
			CUTSCENE_14 = 3, // Die Ausreden des Albert
		};
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CVideoLogic"/> class.
		/// </summary>
		public CVideoLogic()
		{
			GuiScene = "Scn_GuiVideo";
		}
		
		public override void OnParams(CLogicParams _Params)
		{
			base.OnParams(_Params);
			if (null != _Params)
			{
				m_params = _Params as CVideoLogicParams;
			}
		}
		
		/// <summary>
		/// Parameters must be passed in before loading; otherwise the default NONE throws here.
		/// </summary>
		public override void OnLoad()
		{
			base.OnLoad();
			if (m_params.configuration == CVideoLogic.EConfig.NONE) 
			{
				throw new System.Exception("CVideoLogic must be configured via LogicParams!");
			}
		}
		

		/// <summary>
		/// Called every update cycle
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
			// Order: wait 1 s and free memory, then wait 0.5 s and load the video, then poll until
			// it ends.
			if (m_bStarted)
			{
				// Delay garbage collection
				if(m_fDelayGarbage > 0f)
				{
					m_fDelayGarbage -= UnityEngine.Time.deltaTime;
					if(m_fDelayGarbage <= 0f)
					{
						m_fDelayGarbage = 0f;
						System.GC.Collect();
						Resources.UnloadUnusedAssets();
					}
				}
				// After garbage, load video
				else
				{
					if(m_fDelayLoadVideo > 0f)
					{
						m_fDelayLoadVideo -= UnityEngine.Time.deltaTime;
						if(m_fDelayLoadVideo <= 0f)
						{
							m_fDelayLoadVideo = 0f;
							if (m_params.configuration != CVideoLogic.EConfig.NONE)
							{
								m_VideoPlayer = UnityEngine.Object.FindObjectOfType(typeof(MelveLio.CGuiVideoPlayer)) as MelveLio.CGuiVideoPlayer;
								if(null != m_VideoPlayer)
								{
									m_VideoPlayer.LoadVideo((int)m_params.configuration);
								}
							}
						}
					}
					// And wait until done to exit this minigame
					else
					{
						// With no player in the scene, the video counts as finished, so the flow
						// cannot hang.
						if(null == m_VideoPlayer)
						{
							HandleVideoFinished();
						}
						else
						{
							if(m_VideoPlayer.IsFinished)
							{
								HandleVideoFinished();
							}
						}
					}
				}
			}
		}
		
		private MelveLio.CGuiVideoPlayer m_VideoPlayer = null;
		private float m_fDelayGarbage = 1.0f;
		private float m_fDelayLoadVideo = 0.5f;

		private CVideoLogicParams m_params = new CVideoLogicParams();

		public override void OnStart()
		{
			base.OnStart();
		}
		
		public override CLogicResult OnRemove()
		{
			CLogicResult res = base.OnRemove();
			return res;
		}

		private void HandleVideoFinished()
		{
			switch(m_params.configuration)
			{
			case CVideoLogic.EConfig.CUTSCENE_02: // Betrunkene schaffen
				break;
			case CVideoLogic.EConfig.CUTSCENE_06:
				break;
			case CVideoLogic.EConfig.CUTSCENE_12: // Alberto aus dem Koma aufgewacht
				break;
			case CVideoLogic.EConfig.CUTSCENE_14: // Die Ausreden des Albert
				break;
			default:
				{
					CDralaviaDebug.LogWarning("CVideoLogic: Nothing to do!");
				}
				break;
			}
		}
	}
}
