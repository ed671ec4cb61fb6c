/*
 * Wraps file and directory operations exported by the native javabridge library for Android. Each
 * instance tracks one open file through an integer handle from _OpenFile or _OpenFileForWrite,
 * where 0 means no file. Read, Write and Seek need a successful Open first and throw otherwise,
 * and Close returns the handle to 0. Static helpers pass path-based calls (existence checks,
 * rename, delete, listing, sizes and free space) straight to the native library without an open
 * file.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class CNativeFileAccessAndroid
{
	//! 0 means no file opened
	int m_FileIdx;
	/// <summary>
	/// Static, so shared by all instances and read through Plugin.
	/// </summary>
	static AndroidJavaObject m_Plugin;

	#region Native DLL Calls

	[DllImport("javabridge", EntryPoint="_OpenFile")]
	static extern int _OpenFile(string _Filename);

	[DllImport("javabridge", EntryPoint="_OpenFileForWrite")]
	static extern int _OpenFileForWrite(string _Filename);

	[DllImport("javabridge", EntryPoint="_CloseFile")]
	static extern int _CloseFile(int _FileIdx);

	[DllImport("javabridge", EntryPoint="_CheckFileExists")]
	static extern bool _CheckFileExists(string _Filename);

	[DllImport("javabridge", EntryPoint="_CheckDirExists")]
	static extern bool _CheckDirExists(string _Dirname);

	[DllImport("javabridge", EntryPoint="_CreateDirectory")]
	static extern bool _CreateDirectory(string _Filename);

	/// <summary>
	/// SizeParamIndex = 1 makes the marshaler take the array length from _DataLength.
	/// </summary>
	[DllImport("javabridge", EntryPoint="_WriteFile")]
	static extern int _WriteFile(int _FileIdx, int _DataLength, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 1)] byte[] _Data);

	[DllImport("javabridge", EntryPoint="_ReadFile")]
	static extern int _ReadFile(int _FileIdx, int _DataLength, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 1)] byte[] _Data);

	[DllImport("javabridge", EntryPoint="_SeekFile")]
	static extern bool _SeekFile(int _FileIdx, int _Offset);

	[DllImport("javabridge", EntryPoint="_RenameFile")]
	static extern bool _RenameFile(string _Filename, string _NewFilename);

	[DllImport("javabridge", EntryPoint="_DeleteFile")]
	static extern bool _DeleteFile(string _Filename);

	/// <summary>
	/// Returns the whole directory listing as one string whose format is set by the native side.
	/// </summary>
	[DllImport("javabridge", EntryPoint="_GetDirFiles")]
	static extern string _GetDirFiles(string _DirName);

	[DllImport("javabridge", EntryPoint="_GetBytesFree")]
	static extern Int64 _GetBytesFree();

	[DllImport("javabridge", EntryPoint="_GetFileSize")]
	static extern Int64 _GetFileSize(string _Filename);

	[DllImport("javabridge", EntryPoint="_GetFilesSize")]
	static extern Int64 _GetFilesSize(string _Dirname, string _Filter);

	[DllImport("javabridge", EntryPoint="_FileSize")]
	static extern Int64 _FileSize(int _FileIdx);
	
	#endregion

	
	#region Properties

	public static AndroidJavaObject Plugin
	{
		get{ return m_Plugin; }
	}
	
	#endregion
	

	#region Directory handling functions

	/// <summary>
	/// Instance wrappers forward to the static variants with a trailing underscore, so callers can
	/// use either form.
	/// </summary>
	public bool CheckDirExists(string _Filename)
	{
		return CheckDirExists_(_Filename);
	}
	
	public static bool CheckDirExists_(string _Filename)
	{
		return _CheckDirExists(_Filename);
	}

	public bool CheckFileExists(string _Filename)
	{
		return CheckFileExists_(_Filename);
	}
	
	public static bool CheckFileExists_(string _Filename)
	{
		return _CheckFileExists(_Filename);
	}
	
	public bool CreateDirectory(string _DirectoryName)
	{
		return CreateDirectory_(_DirectoryName);
	}
	
	public static bool CreateDirectory_(string _DirectoryName)
	{
		return _CreateDirectory(_DirectoryName);
	}

	#endregion


	#region File functions
	
	public static bool RenameFile(string _Filename, string _NewFilename)
	{
		return _RenameFile(_Filename, _NewFilename);
	}

	public static bool DeleteFile(string _Filename)
	{
		return _DeleteFile(_Filename);
	}

	public static string GetDirFiles(string _Dirname)
	{
		return _GetDirFiles(_Dirname);
	}
	
	/// <summary>
	/// A true flag opens for writing, otherwise for reading; the handle is logged, and only a
	/// nonzero handle counts as success.
	/// </summary>
	public bool Open(string _Filename, bool _bReadWrite)
	{
		if(_bReadWrite)
            m_FileIdx = _OpenFileForWrite(_Filename);
        else
            m_FileIdx = _OpenFile(_Filename);

		CDralaviaDebug.Log("File opened... id: " + m_FileIdx);
		if(m_FileIdx != 0)	return true;
		else				return false;
	}
	
	/// <summary>
	/// Returns the count reported by the native write.
	/// </summary>
	public int Write(int _NumBytes, byte[] _Data)
	{
		if(m_FileIdx != 0)
		{
			int resultNum = _WriteFile(m_FileIdx, _NumBytes, _Data);
			return resultNum;
		}
		else
			throw new Exception("File not opened!");
	}

	public int Read(int _NumBytes, byte[] _Data)
	{
		if(m_FileIdx != 0)
		{
			int resultNum = _ReadFile(m_FileIdx, _NumBytes, _Data);
			return resultNum;
		}
		else
			throw new Exception("File not opened!");
	}
	
	/// <summary>
	/// Only _Offset is passed to the native seek.
	/// </summary>
	public bool Seek(int _Offset, int _Origin)
	{
		if(m_FileIdx != 0)
			return _SeekFile(m_FileIdx, _Offset);
		else
			throw new Exception("File not opened!");
	}
	
	/// <summary>
	/// Returns the native close result, or 0 when nothing is open; resetting the handle makes later
	/// Read, Write and Seek throw.
	/// </summary>
	public int Close()
	{
		if(m_FileIdx != 0)
		{
			int result = _CloseFile(m_FileIdx);
			m_FileIdx = 0;
			return result;
		}
		else
		{
			return m_FileIdx;
		}
	}
	
	/// <summary>
	/// Size of the open file, or 0 when no file is open.
	/// </summary>
	public long Size()
	{
		if(m_FileIdx != 0)
			return (long)_FileSize(m_FileIdx);
		else
			return 0;
	}
	
	public static long GetBytesFree()
	{
		return _GetBytesFree();
	}

	public static long GetFileSize(string _Filename)
	{
		return (long)_GetFileSize(_Filename);
	}

	public static long GetFilesSize(string _Dirname, string _Filter)
	{
		return (long)_GetFilesSize(_Dirname, _Filter);
	}
	#endregion
}
