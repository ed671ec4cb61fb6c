/*
 * Holds one command: an operation kind from ECommand paired with a CLogic target and its
 * CLogicParams, all settable through plain properties with no checks.
 */
using UnityEngine;

public class CLogicCommand
{
    public enum ECommand
    {
        ADD,
        ADD_EXCLUSIVE,
        REMOVE,
        REMOVE_SINGLE,
        REMOVE_ALL
    }

    public CLogicParams Param
    {
        get { return m_Param; }
        set { m_Param = value; }
    }

    public CLogic Logic
    {
        get { return m_Logic; }
        set { m_Logic = value; }
    }

    public CLogicCommand.ECommand Command
    {
        get { return m_eCommand; }
        set { m_eCommand = value; }
    }

    private CLogic m_Logic;
    private CLogicParams m_Param;


    private CLogicCommand.ECommand m_eCommand;

    public override string ToString()
    {
        string sOutput;

        // Builds a three-line dump and writes "null" for an unset logic or parameter, so the
        // method never dereferences a missing reference.
        sOutput = "Command: " + m_eCommand + "\n";
        sOutput += "Logic: " + ((m_Logic != null) ? m_Logic.ToString() : "null") + "\n";
        sOutput += "Param: " + ((m_Param != null) ? m_Param.ToString() : "null") + "\n";

        return (sOutput);
    }
}
