namespace Dralavia.IO
{
	/// <summary>
	/// Byte stream with int positions. Length is set only by the stream itself.
	/// </summary>
	public abstract class Stream
	{
		public int Position { get; set; }

		public int Length { get; protected set; }

		public abstract void Write(byte[] _Buffer, int _Offset, int _Count);

		public abstract int Read(byte[] _Buffer, int _Offset, int _Count);

		public abstract void Seek(int _Offset, SeekOrigin _Origin);

		public abstract byte ReadByte();
	}
}
