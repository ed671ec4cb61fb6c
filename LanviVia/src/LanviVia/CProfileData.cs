using UnityEngine;

using SimpleJSON;

namespace LanviVia
{

// holds profile data
public class CProfileData
{
    // m_iIconIdx holds the icon number of current profile - number two digit + 2. So -1 (not yet chosen) may be 0,... 2,... 4
    private sbyte m_iIconIdx = -1; 

    // the level path for quest data accessers - the list of quest that were marked done and to handle the cross level quest dependencies and just internal workings
    private int m_iQuestUID = -1;

    public CProfileData()
    {
        Reset();
    }

    public void Reset()
    {
        m_iIconIdx = -1;
        m_iQuestUID = -1;
    }
    // load from string buffer
    public void Deserialize(string aStringData)
    {
        Reset();

        JSONNode n = JSON.Parse(aStringData);
        // Empty or unparseable input leaves the reset defaults of -1 and -1.
        if (n == null || n == "{}")
        {
            return;
        }
        m_iIconIdx = n["IconIdx"].AsSByteDefaultMinusOne;
        m_iQuestUID = n["QuestUID"].AsInt;
    }

    public string Serialize()
    {
        JSONNode n = new JSONClass();
        CDralaviaDebug.Assert(n != null, "Invalid Json object");

        // Values are written as strings. Deserialize reads them back with the As accessors.
        n["IconIdx"] = m_iIconIdx.ToString();
        n["QuestUID"] = m_iQuestUID.ToString();

        return n.ToString();
    }

    public bool IsUsed()
    {
        if (m_iIconIdx >= 0)
        {
            return true;
        }
        return false;
    }

    public void SetIconIdx(sbyte idx)
    {
        // Indices of 3 or more are capped to 2, so the stored value never exceeds 4. Negative
        // indices are not checked.
        if (idx >= 3)
        {
            idx = 2;
        }
        m_iIconIdx = (sbyte)(idx + 2);
    }


    public sbyte GetIconIdx()
    {
        return m_iIconIdx;
    }

    public void SetCurQuestUID(int _questUID)
    {
        m_iQuestUID = _questUID;
    }

    public int GetCurQuestUID()
    {
        return m_iQuestUID;
    }
}
}
