/*
 * Keeps the save game and the preferences in PlayerPrefs as serialized strings under the keys game
 * and preferences, and tracks which profile slot is current. Both are loaded when the manager is
 * added. Each load replaces the in-memory object with a fresh one before deserializing, and a load
 * that throws resets that data to defaults and writes the defaults back. Profile changes only
 * touch memory until SaveGame is called.
 */
using UnityEngine;

namespace LanviVia
{
    public class CPersistenceManager : CDralaviaManagerBase
    {
        CSaveGameData m_saveGameData = new CSaveGameData(false);
        CPreferencesData m_preferencesData = new CPreferencesData();
        /// <summary>
        /// Current profile slot. It starts at 0 and is kept below Const.eNUM_PROFILES by
        /// SetCurProfileIdx.
        /// </summary>
        byte m_uiCurProfileIdx;

        public CPersistenceManager()
        {
        }

        protected override void OnAddManager()
        {
            base.OnAddManager();
            LoadGame();
            LoadPreferencesData();
        }

        protected override void OnRemoveManager()
        {
            base.OnRemoveManager();
        }

        public CSaveGameData saveGameData { get { return m_saveGameData; } }
        public CPreferencesData preferencesData { get { return m_preferencesData; } }

        public bool SetCurProfileIdx(byte uiIdx)
        {
            // An out-of-range index does not keep the old slot: it falls back to 0, asserts and
            // returns false.
            if (uiIdx >= Const.eNUM_PROFILES)
            {
                m_uiCurProfileIdx = 0;
                CDralaviaDebug.Assert(false, "uiIdx < Const.eNUM_PROFILES");
                return false;
            }

            m_uiCurProfileIdx = uiIdx;
            return true;
        }

        public byte GetCurProfileIdx()
        {
            return m_uiCurProfileIdx;
        }

        public bool GetIconIdxUsed(byte uiIdx)
        {
            bool bUsed = false;
            // Only other profiles that are in use count, and every slot is checked. Example: if
            // profile 1 is used with icon 3, GetIconIdxUsed(3) is true while profile 0 is current
            // but false while profile 1 is.
            for (int i = 0; (i < Const.eNUM_PROFILES); i++)
            {
                if ((i != m_uiCurProfileIdx) && (GetProfile((byte)i).IsUsed()) && (GetProfile((byte)i).GetIconIdx() == (sbyte)uiIdx))
                {
                    bUsed = true;
                }
            }

            return bUsed;
        }

        public CProfileData GetCurProfile()
        {
            return GetProfile(m_uiCurProfileIdx);
        }

        public void SetCurProfile(CProfileData data)
        {
            SetProfile(m_uiCurProfileIdx, data);
        }

        public void SetProfile(byte uiIdx, CProfileData data)
        {
            if (uiIdx >= Const.eNUM_PROFILES)
            {
                return;
            }

            m_saveGameData.SetProfile(uiIdx, data);
        }

        /// <summary>
        /// An out-of-range uiIdx gives profile 0.
        /// </summary>
        public CProfileData GetProfile(byte uiIdx)
        {
            if (uiIdx >= Const.eNUM_PROFILES)
            {
                return GetProfile(0);
            }
             
            return m_saveGameData.GetProfile(uiIdx);
        }

        public void SaveGame()
        {
            string data = m_saveGameData.Serialize();
            CDralaviaDebug.Log("saving game: " + data);
            // The string is only handed to PlayerPrefs here; no PlayerPrefs.Save call follows.
            PlayerPrefs.SetString("game", data);
        }

		/// <summary>
		///  load saveGameData from PlayerPrefs using json de-serialization .... note that no validity check on saveGameData is done ...
		/// </summary>
        public void LoadGame()
        {
            // A missing key yields an empty string, which is passed to Deserialize like any other
            // data.
            string data = PlayerPrefs.GetString("game");
            CDralaviaDebug.Log("loading game: " + data);

            m_saveGameData = new CSaveGameData(false);

            try
            {
                m_saveGameData.Deserialize(data);
            }
            catch (System.Exception e)
            {
                CDralaviaDebug.LogError("error loading game: " + e);
                // Resets to defaults built with bUnlocked false and saves them, so a stored string
                // that fails to load is overwritten.
                ClearSavedGame(false);
            }
        }

        public void ClearSavedGame(bool bUnlocked)
        {
            // The fresh data is written to PlayerPrefs at once, replacing any stored game.
            m_saveGameData = new CSaveGameData(bUnlocked);
            SaveGame();
        }

        #region PreferencesData

        public void SavePreferencesData()
        {
            string data = m_preferencesData.Serialize();
            CDralaviaDebug.Log("saving preferences: " + data);
            PlayerPrefs.SetString("preferences", data);
        }

        /// <summary>
        /// load preferencesData from PlayerPrefs using json de-serialization .... note that no validity check on preferencesData is done ...
        /// </summary>
        public void LoadPreferencesData()
        {
            string data = PlayerPrefs.GetString("preferences");
            CDralaviaDebug.Log("loading preferences: " + data);

            m_preferencesData = new CPreferencesData();

            try
            {
                m_preferencesData.Deserialize(data);
            }
            catch (System.Exception e)
            {
                CDralaviaDebug.LogError("error loading preferences: " + e);
                // Same recovery as LoadGame: the defaults replace the stored preferences.
                ClearSavedPreferencesData();
            }
        }

        public void ClearSavedPreferencesData()
        {
            m_preferencesData = new CPreferencesData();
            SavePreferencesData();
        }

        #endregion
    }
}
