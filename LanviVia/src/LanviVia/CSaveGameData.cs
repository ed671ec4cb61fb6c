/*
 * Save-game container holding an id, a version and one CProfileData per slot, Const.eNUM_PROFILES
 * in all. Serialize builds a SimpleJSON object with keys id, version, profile_0, profile_1 and so
 * on. Deserialize resets first and then reads the same keys back.
 */
using UnityEngine;
using SimpleJSON;

namespace LanviVia
{
    public class CSaveGameData
    {
        public const string SAVEGAME_ID = "LANVIVIA_POKAL";
        public const int SAVEGAME_VERSION = 1;

        string m_savegameId;
        int m_savegameVersion;

        CProfileData[] m_ProfileData = new CProfileData[Const.eNUM_PROFILES];

        public CSaveGameData(bool bUnlocked)
        {
            // Reset creates a new profile for each slot, and the loop then resets each of them
            // again.
            Reset(bUnlocked);

            for (int i = 0; i < m_ProfileData.Length; i++)
            {
                m_ProfileData[i].Reset();
            }
        }

        public string savegameId
        {
            get { return m_savegameId; }
        }

        public int savegameVersion
        {
            get { return m_savegameVersion; }
        }

        public void Reset(bool bUnlocked)
        {
            m_savegameId = SAVEGAME_ID;
            m_savegameVersion = SAVEGAME_VERSION;
            for (int i = 0; i < m_ProfileData.Length; i++)
            {
                m_ProfileData[i] = new CProfileData();
            }
        }

        public void Deserialize(string aStringData)
        {
            Reset(false);
            JSONNode data = SimpleJSON.JSON.Parse(aStringData);
            // For a string that parses to null or to an empty object, the defaults from Reset stay
            // in place.
            if (data == null || data == "{}")
            {
                return;
            }
            // The id and version are taken as stored; they are not compared with SAVEGAME_ID or
            // SAVEGAME_VERSION here.
            m_savegameId = data["id"];
            m_savegameVersion = data["version"].AsInt;
            for (int i = 0; i < m_ProfileData.Length; ++i)
            {
                m_ProfileData[i].Deserialize(data["profile_" + i]);
            }
        }

        public string Serialize()
        {
            JSONNode data = new JSONClass();
            data["id"] = m_savegameId;
            // The version is written as a string and read back with AsInt.
            data["version"] = m_savegameVersion.ToString();
            for (int i = 0; i < m_ProfileData.Length; ++i)
            {
                data["profile_" + i] = m_ProfileData[i].Serialize();
            }
            return data.ToString();
        }

        public CProfileData GetProfile(byte idx)
        {
            if (idx >= m_ProfileData.Length)
            {
                // An out-of-range index gives a new profile that is not stored in the array, so
                // changes to it are lost.
                CDralaviaDebug.Assert(false, "Invalid Profile id in SaveGameData .... return default empty");
                return new CProfileData();
            }
            return m_ProfileData[idx];
        }

        public void SetProfile(byte idx, CProfileData data)
        {
            if (idx >= m_ProfileData.Length)
            {
                CDralaviaDebug.Assert(false, "Invalid Profile id in SaveGameData .... dont assign new profile");
                return;
            }
            m_ProfileData[idx] = data;
        }
    }
}
