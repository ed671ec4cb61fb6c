/*
 * Plays game sounds by name through CAudioManager and remembers the current jingle, music track,
 * help sound, take, two ambient loops and random sound container. Each play or change call
 * compares the requested name with the stored one, ignores repeats, and stops or fades out the
 * previous sound before starting the new one. OnUpdateManager counts down a randomly drawn
 * interval and, each time it runs out, plays a random entry of the loaded random container.
 * LoadTakeFile and LoadSpeachFile build help and take names from numeric ids.
 */
using UnityEngine;

//! Stellt Methoden bereit um eigene Sounds direkt und unabhängig von dem aktuell
//! im Spiel eingestellten Event zu triggern.
namespace LanviVia
{
    public class CSoundManager : CDralaviaManagerBase
    {
        #region Variables
        static private CSoundManager sm_instance = null;
        /// <summary>
        /// Fetched lazily from the master manager and cached; a null result is fetched again on the
        /// next access.
        /// </summary>
        public static CSoundManager Instance
        {
            get
            {
                if (null == sm_instance)
                {
                    sm_instance = CDralaviaMasterManager.Instance.Get<CSoundManager>();
                }
                return sm_instance;
            }
        }
        private string  m_sCurrentJingle   = null;
        private string  m_sCurrentMusic    = null;

        private string  m_sHelpFile = null;
        private string  m_sTakeFile = null;
        private string[] m_sAtmoFiles = new string[2];
        private uint    m_uiCurAtmo = 0;
        /// <summary>
        /// Interval until the next random container sound: 8 plus 0.2 per unit of the drawn value,
        /// so a draw of 5 gives 9. It is counted down in the units of aTimeElapsed.
        /// </summary>
        public float    m_fRandomDelay = 8 + (CRandom.NextUint(10) * 0.2f);
 
        private CRandomAudio m_RandomContainer = null;
        private string m_szCurRandomContainer = null;
        #endregion
        #region Events
        override protected void OnAddManager()
        {
 	         base.OnAddManager();
        }
        override protected void OnRemoveManager()
        {
 	         base.OnRemoveManager();
        }
        #endregion
        #region Routinen
        /// <summary>
        /// Stops the stored jingle before playing the new one once; a null or empty name only
        /// stops. Without a CAudioManager the stored name is dropped and nothing plays.
        /// </summary>
        public void PlayJingle(string file)
        {
            if (null == CAudioManager.Instance)
            {
                m_sCurrentJingle = null;
                return;
            }
            if ((null != m_sCurrentJingle) && (m_sCurrentJingle.Length > 0))
            {
                CAudioManager.Instance.Stop(m_sCurrentJingle);
                m_sCurrentJingle = null;
            }
            if ((null != file) && (file.Length > 0))
            {
                CAudioManager.Instance.Play(file, PlayType.Once);
                m_sCurrentJingle = file;
            }
          }
        /// <summary>
        /// The same name as the current track returns at once, so the track is not restarted. Any
        /// other name, including null or empty, fades out a playing track over 0.25 or stops one
        /// still waiting to start. Names starting with msc_jgl play once and others loop, both with
        /// a delayed fade-in. Example: current x, file null leaves no music at all.
        /// </summary>
        public void ChangeMusicTo(string file)
        {
            bool changed = false;
            if ((null == file) || (file.Length == 0))
            {
                changed = true;
            }
            if (null != m_sCurrentMusic)
            {
                if (!m_sCurrentMusic.Equals(file))
                {
                    changed = true;
                }
                else
                {
                    return;
                }
            }
            if (changed)
            {
                if (null != m_sCurrentMusic)
                {
                    if (CAudioManager.Instance.IsPlaying(m_sCurrentMusic))
                    {
                        CAudioManager.Instance.FadeOutAndDestroyGameObject(m_sCurrentMusic, .25f);
                    }
                    else if(CAudioManager.Instance.IsDelayed(m_sCurrentMusic))
                    {
                        CAudioManager.Instance.Stop(m_sCurrentMusic);
                    }
                }
                m_sCurrentMusic = null;
            }
            if (null != file)
            {
                // Jingles nicht mit anderer Musik überblenden!
                if (file.StartsWith("msc_jgl"))
                {
                    CAudioManager.Instance.PlayAndFadeInDelayed( file, PlayType.Once, 0.750f, 0.750f);
                    m_sCurrentMusic = file;
                }
                else if (file.Length > 0)
                {
                    CAudioManager.Instance.PlayAndFadeInDelayed(file, PlayType.Loop, 0.750f, 0.750f); // Crossfade-Fn!!! dauert circa 0.75
                    m_sCurrentMusic = file;
                }
                else
                {
                    m_sCurrentMusic = null;     
                }
            }

        }

        //Überblendet nicht mit anderer Musik und wird auch nicht gestoppt
		//bleibt im Hintergrund, also nicht für Radiosendung gedacht oder so...
		//koennte auch im Spielablauf genutzt werden...
		public void ChangeMusicToJingleWithoutFade(string file)
		{
			// file must be non-null, since StartsWith runs before any null check. Non-jingle names
			// are ignored without touching the current music, and a jingle starts at once without
			// fade-in.
			if (!file.StartsWith("msc_jgl"))
			{
				return;
			}
			bool changed = false;
			if ((null == file) || (file.Length == 0))
			{
				changed = true;
			}
			if (null != m_sCurrentMusic)
			{
				if (!m_sCurrentMusic.Equals(file))
				{
					changed = true;
				}
				else
				{
					return;
				}
			}
			if (changed)
			{
				if (null != m_sCurrentMusic)
				{
					if (CAudioManager.Instance.IsPlaying(m_sCurrentMusic))
					{
						CAudioManager.Instance.FadeOutAndDestroyGameObject(m_sCurrentMusic, .25f);
					}
					else if(CAudioManager.Instance.IsDelayed(m_sCurrentMusic))
					{
						CAudioManager.Instance.Stop(m_sCurrentMusic);
					}
				}
				m_sCurrentMusic = null;
			}
			CAudioManager.Instance.Play( file, PlayType.Once);
			m_sCurrentMusic = file;
			

		}

        #region HelpButton
        /// <summary>
        /// Stops the help sound under the old name before storing the new one. The name is kept
        /// until it is replaced, so PlayHelpButtonSound can replay it.
        /// </summary>
        public void LoadHelpButtonFile(int iId)
        {
            StopHelpButtonSound();
            m_sHelpFile = LoadTakeFile(iId);
        }

        public void PlayHelpButtonSound()
        {
            if (m_sHelpFile != null)
            {
                CAudioManager.Instance.Play(m_sHelpFile, PlayType.Once);
            }
        }
        public bool IsHelpButtonSoundPlaying()
        {
            if (m_sHelpFile == null)
            {
                return false;
            }

            return CAudioManager.Instance.IsPlaying(m_sHelpFile);
        }

        /// <summary>
        /// Keeps m_sHelpFile, whereas StopTakeFile clears its name.
        /// </summary>
        public void StopHelpButtonSound()
        {
            if (m_sHelpFile == null)
            {
                return;
            }

            CAudioManager.Instance.Stop(m_sHelpFile, false);
        }
        #endregion

        #region Take
        /// <summary>
        /// Stops the help sound and the previous take first, so a negative id only silences both.
        /// Example: id 42 plays 0042 in speech format and Take_NS_042 otherwise.
        /// </summary>
        public void PlayTakeFile(int iId, bool bIsSphFormat)
        {
            StopHelpButtonSound();
            StopTakeFile();
            if (iId < 0)
            {
                return;
            }

            if (bIsSphFormat)
            {
                m_sTakeFile = LoadSpeachFile(iId);
            }
            else
            {
                m_sTakeFile = LoadTakeFile(iId);
            }
            if (m_sTakeFile != null)
            {
                CAudioManager.Instance.Play(m_sTakeFile, PlayType.Once);
            }
        }
        public void StopTakeFile()
        {
            if (m_sTakeFile == null)
            {
                return;
            }

            CAudioManager.Instance.Stop(m_sTakeFile, false);
            m_sTakeFile = null;
        }

        public bool IsTakeFilePlaying()
        {
            if (m_sTakeFile == null)
            {
                return false;
            }

            return CAudioManager.Instance.IsPlaying(m_sTakeFile);
        }

        public string LoadSpeachFile(int iId)
        {
            if (iId < 0)
            {
                return null;
            }
            // Pads to at least four digits; larger ids keep all their digits, for example 12345
            // gives 12345.
            return string.Format("{0:0000}", iId);
        }
        
        public string LoadTakeFile(int iId)
        {
            if (iId < 0)
            {
                return null;
            }
            return string.Format("Take_NS_{0:000}", iId);
        }
        #endregion

        #region AtmoLogic
        public void PlayAtmo(string sound)
        {
            PlayAtmo(sound, null);
        }

        /// <summary>
        /// If sound equals the file already in slot 0, the call returns without storing soundswitch
        /// either. Otherwise both slots are stopped and cleared, slot 0 becomes current and sound
        /// loops with a fade-in, while soundswitch is only stored in slot 1 for SwitchAtmo. Empty
        /// strings are never stored, so PlayAtmo(null) or PlayAtmo("") just silences the ambience.
        /// </summary>
        public void PlayAtmo(string sound, string soundswitch)
        {
            if (sound != null)
            {
                if ((m_sAtmoFiles[0] != null) && (sound.Equals(m_sAtmoFiles[0])))
                {
                    return;
                }
            }
            
            DestroyAtmo();

            if ((sound == null) && (soundswitch == null))
            {
                return;
            }

            m_uiCurAtmo = 0;

            if (sound != null)
            {
                if (sound.Length > 0)
                {
                    m_sAtmoFiles[0] = sound;
                    CAudioManager.Instance.PlayAndFadeInDelayed(m_sAtmoFiles[m_uiCurAtmo], PlayType.Loop, 0.5f, 0.75f);
                }
            }

            if ((soundswitch != null))
            {
                if (soundswitch.Length > 0)
                {
                    m_sAtmoFiles[1] = soundswitch;
                }
            }

        }

        /// <summary>
        /// Toggles only when the other slot holds a file. The current loop fades out over 0.5 if
        /// audible or is stopped otherwise, the index wraps (1 + 1 = 2 becomes 0), and the other
        /// loop fades in. Example: with slots a and b and a playing, b starts, and the next call
        /// returns to a.
        /// </summary>
        public void SwitchAtmo()
        {
            if ((m_uiCurAtmo == 0) && (m_sAtmoFiles[1] == null))
            {
                return;
            }

            if ((m_uiCurAtmo == 1) && (m_sAtmoFiles[0] == null))
            {
                return;
            }

            if (m_sAtmoFiles[m_uiCurAtmo] != null)
            {
                if (CAudioManager.Instance.IsPlaying(m_sAtmoFiles[m_uiCurAtmo]))
                {
                    CAudioManager.Instance.FadeOutAndDestroyGameObject(m_sAtmoFiles[m_uiCurAtmo], .5f);
                }
                else
                {
                    CAudioManager.Instance.Stop(m_sAtmoFiles[m_uiCurAtmo]);
                }
            }
            m_uiCurAtmo++;
            if (m_uiCurAtmo >= 2)
            {
                m_uiCurAtmo = 0;
            }
            if (m_sAtmoFiles[m_uiCurAtmo] != null)
            {
                CAudioManager.Instance.PlayAndFadeIn(m_sAtmoFiles[m_uiCurAtmo], PlayType.Loop, 0.5f);
            }
        }
        /// <summary>
        /// Leaves m_uiCurAtmo unchanged; PlayAtmo resets it to 0.
        /// </summary>
        public void DestroyAtmo()
        {
            CDralaviaDebug.Log("DestroyAtmo");
            for (int i = 0; i < 2; i++)
            {
                if (m_sAtmoFiles[i] != null)
                {
                    CAudioManager.Instance.Stop(m_sAtmoFiles[i], false);
                    m_sAtmoFiles[i] = null;
                }
            }
        }

        /// <summary>
        /// Clearing the name lets a later PlayRandomAudio with the same name load the container
        /// again.
        /// </summary>
        public void DestroyRandomAtmo()
        {
            if( m_RandomContainer != null )
            {
                m_RandomContainer.Stop();
            }
            m_RandomContainer = null;
            m_szCurRandomContainer = null;
        }

        //Für ein Random-Container-Abspielsystem. Liste von Sounds aus einem Container
        public void PlayRandomAudio( string file)
        {
            // A null or empty name stops the current container. The same name as the loaded one is
            // ignored, and any other name replaces the container.
            if (string.IsNullOrEmpty(file))
            {
                DestroyRandomAtmo();
                return;
            }

            if (file == m_szCurRandomContainer)
            {
                return;
            }

            DestroyRandomAtmo();
            // If the prefab cannot be loaded or instantiated as a GameObject, the name stays null,
            // so the next call with that name tries again.
            UnityEngine.Object go = Resources.Load("Sounds/AudioRandomContainer/" + file);
            if (go != null)
            {
                GameObject go2 = Object.Instantiate(go) as GameObject;
                if (go2 != null)
                {
                    m_RandomContainer = go2.GetComponent<CRandomAudio>();
                    m_szCurRandomContainer = file;
                }
            }
        }
        #endregion
        #endregion

        #region Updating
        /// <summary>
        /// The countdown runs even when no container is loaded. When it reaches 0 or below, a new
        /// interval is drawn and, if a container with at least one sound name exists, one index
        /// from 0 to count-1 is played once, because the int upper bound of RandomRange is
        /// exclusive.
        /// </summary>
        override protected void OnUpdateManager(float aTimeElapsed)
        {
            base.OnUpdateManager(aTimeElapsed);

            m_fRandomDelay -= aTimeElapsed;
            if (m_fRandomDelay <= 0f)
            {
                // Intervall neu wuerfeln
                // Sondersoundsystem, mit eigenem Zeitintervall
                m_fRandomDelay = 8f + (CRandom.NextUint(10) * 0.2f);

                if( m_RandomContainer != null )
                {
                     int menge = m_RandomContainer.SoundPrefabNames.Count;
                     if( menge > 0 )
                     {
                         m_RandomContainer.Play( Random.RandomRange(0, menge), PlayType.Once, 0f);
                     }
                 }
            }
        }
        #endregion
    }
}
