using UnityEngine;
using System.IO;
using Dralavia;
using System;

public class CDralaviaLogFileManager : CDralaviaManagerBase
{
    private FileStream m_FileStream;
    private StreamWriter m_StreamWriter;
	protected internal override void OnAddManager( )
	{
        Profiler.BeginSample("LogFileManager");
        // Time-stamped name to the second, so each session starts its own file.
        string filename = "/log-" + DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss") + ".txt";
			
        m_FileStream =  new FileStream( Application.persistentDataPath + filename, FileMode.Create, FileAccess.Write);
        m_StreamWriter = new StreamWriter(m_FileStream);
        CDralaviaDebug.AddLogEvent(Log);
        Profiler.EndSample();
	}

    protected internal override void OnRemoveManager()
    {
        CDralaviaDebug.RemoveLogEvent(Log);
        // Closing the stream ends file writes; a manager's finalizer may still log on its own
        // thread, so closing and writing take turns and a closed stream takes no more lines.
        lock (m_StreamWriter)
        {
            m_FileStream.Close();
        }
    }

	protected internal override void OnUpdateManager (float aTimeElapsed)
	{
	}


    public void Log(object obj, CDralaviaLogType logType, CDralaviaLogLevel logLevel)
    {
        string text;
        if (obj != null)
        {
            // Type is left-aligned in 15 characters and level right-aligned in 8 so columns line
            // up.
            text = string.Format("[{0,-15}] {1, 8}: {2}", logType, logLevel, obj.ToString());
        }
        else
        {
            text = "null";
        }

        lock (m_StreamWriter)
        {
            if (!m_FileStream.CanWrite)
                return;
            m_StreamWriter.WriteLine(text);
            // Flushed per line so the file holds everything logged before a crash.
            m_StreamWriter.Flush();
        }
    }
}
