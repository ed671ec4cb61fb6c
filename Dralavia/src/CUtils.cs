using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Frame time, clamping and binary stream helpers. Numbers use BitConverter's byte order: int and float
/// take 4 bytes, short 2, bool and char 1; a string is a short byte count followed by its UTF-8
/// bytes. A stream that ends early throws EndOfStreamException.
/// </summary>
public static class CUtils
{
	public static float DeltaTime
	{
		get { return Time.deltaTime; }
	}

	/// <summary>
	/// Frame time not affected by Time.timeScale.
	/// </summary>
	public static float DeltaTimeUnaffected
	{
		get { return Time.unscaledDeltaTime; }
	}

	public static int Clamp(int _Value, int _Min, int _Max)
	{
		return _Value < _Min ? _Min : (_Value > _Max ? _Max : _Value);
	}

	public static void WriteToStream(Stream _Stream, int _Value)
	{
		_Stream.Write(BitConverter.GetBytes(_Value), 0, 4);
	}

	public static void WriteToStream(Stream _Stream, float _Value)
	{
		_Stream.Write(BitConverter.GetBytes(_Value), 0, 4);
	}

	public static void WriteToStream(Stream _Stream, bool _Value)
	{
		_Stream.WriteByte(_Value ? (byte)1 : (byte)0);
	}

	public static int ReadFromStreamInt(Stream _Stream)
	{
		return BitConverter.ToInt32(ReadBytes(_Stream, 4), 0);
	}

	public static float ReadFromStreamFloat(Stream _Stream)
	{
		return BitConverter.ToSingle(ReadBytes(_Stream, 4), 0);
	}

	public static short ReadFromStreamShort(Stream _Stream)
	{
		return BitConverter.ToInt16(ReadBytes(_Stream, 2), 0);
	}

	public static bool ReadFromStreamBool(Stream _Stream)
	{
		return ReadBytes(_Stream, 1)[0] != 0;
	}

	public static char ReadFromStreamChar(Stream _Stream)
	{
		return (char)ReadBytes(_Stream, 1)[0];
	}

	public static string ReadFromStreamString(Stream _Stream)
	{
		int length = ReadFromStreamShort(_Stream);
		return System.Text.Encoding.UTF8.GetString(ReadBytes(_Stream, length));
	}

	static byte[] ReadBytes(Stream _Stream, int _Count)
	{
		byte[] buffer = new byte[_Count];
		_Stream.ReadExactly(buffer, 0, _Count);
		return buffer;
	}
}
