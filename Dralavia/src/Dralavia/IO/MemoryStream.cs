using System;

namespace Dralavia.IO
{
	/// <summary>
	/// Byte stream over an array that it owns and grows, or over a caller's array of fixed size.
	/// </summary>
	public class MemoryStream : Stream
	{
		/// <summary>
		/// Shared scratch for the typed reads, so those reads are not safe to run from more than
		/// one thread at once.
		/// </summary>
		private static byte[] m_ConversionBuffer = new byte[8];
		private byte[] m_Data;
		private bool m_bResizable;
		private int m_GrowStep = 512;
		private int m_BufferBegin;
		private int m_BufferLength;
		
		public MemoryStream()
		{
			Resize( m_GrowStep );
			Position	= 0;
			Length		= 0;
			m_bResizable = true;
		}
		
		public MemoryStream( int _Size )
		{
			Resize( _Size );
			Position	= 0;
			Length		= 0;
			m_bResizable = true;
		}
		
		/// <summary>
		/// Only this constructor sets a nonzero buffer start; reads and fixed writes add
		/// m_BufferBegin to Position.
		/// </summary>
		public MemoryStream(byte[] _Data, int _DataOfs, int _DataLen)
		{
			m_Data = _Data;
			m_BufferBegin = _DataOfs;
			m_BufferLength = _DataLen;
			
			Position        = 0;
			Length          = _DataLen;
			
			m_bResizable = false;	
		}
		
		public MemoryStream(byte[] _Data)
		{
			m_Data = _Data;
			
			Position        = 0;
			Length          = _Data.Length;
			m_BufferBegin = 0;
			m_BufferLength = m_Data.Length;
			
			m_bResizable = false;
		}
		
		/// <summary>
		/// The bool is ignored; this behaves like the single array constructor.
		/// </summary>
		public MemoryStream(byte[] _Data, bool something)
		{
			m_Data = _Data;
			
			Position        = 0;
			Length          = _Data.Length;
			m_BufferBegin = 0;
			m_BufferLength = m_Data.Length;
			
			m_bResizable = false;
		}
		
		public override void Seek( int _Offset, SeekOrigin _Origin)
		{
			switch( _Origin )
			{
			case SeekOrigin.Begin:
			    Position = _Offset;
			    break;
		
			case SeekOrigin.Current:
			    Position += _Offset;
			    break;
		
			case SeekOrigin.End:
			    Position = Length + _Offset;
			    break;
			}
		}
		
		/// <summary>
		/// Growable streams index m_Data by Position alone, while fixed streams add m_BufferBegin.
		/// </summary>
		public override void Write( byte[] buffer, int _Offset, int _Count )
		{
			if ( m_bResizable )
			{
				int BufferRemaining = BufferRemain();
				int BufferRemainAfter = BufferRemaining - _Count;
				
				if ( BufferRemainAfter >= 0 ) // we already have space residing in the buffer
				{
					// simple copy from buffer[_Offset] to m_Data[Position] using _Count
					for ( int i=_Offset; i<_Offset+_Count; i++ )
					{
						m_Data[Position] = buffer[i];
						
						Position++;
						
						if ( Position > Length )
							Length++;
					}
				}
				else
				{
					// we dont, so calculate the necessary grow value
					int GrowByBytes = -BufferRemainAfter; // the amount we dont have 
					// grow in increments of m_GrowStep
					Grow( GrowByBytes );
					
					// resize grows Data and BufferSize, so calculate these again
					for ( int i=_Offset; i<_Offset+_Count; i++ )
					{
						m_Data[Position] = buffer[i];
						
						Position++;
						
						if ( Position > Length )
							Length++;
					}
				}
			}
			else
			{
				int BufferRemaining = BufferRemain();
				int BufferRemainAfter = BufferRemaining - _Count;
				
				if ( BufferRemainAfter >= 0 ) // we already have space residing in the buffer
				{					
					// simple copy from buffer[_Offset] to m_Data[Position] using _Count
					for ( int i=_Offset; i<_Offset+_Count; i++ )
					{
						m_Data[m_BufferBegin + Position] = buffer[i];
						
						Position++;
						
						if ( Position > Length )
							Length++;
					}
				}
				else
				{

					// A fixed stream cannot grow, so a write that would pass its end throws before
					// copying anything.
					throw(new Exception("Memorystream: Buffer wont fit!"));
				}
			}
		}
		
		/// <summary>
		/// Shares the checks of Write; a full fixed stream throws from Grow.
		/// </summary>
		public void WriteByte( byte buffer )
		{
			// remaining buffer space will be length
			int BufferRemaining = BufferRemain();
			int BufferRemainAfter = BufferRemaining - 1;
			
			if ( BufferRemainAfter >= 0 ) // we already have space residing in the buffer
			{
				// simple copy from buffer to memory
				m_Data[ m_BufferBegin + Position ] = buffer;
				
				// increment memory position
				Position++;
				
				if ( Position > Length )
					Length++;
			}
			else
			{
				// grow in increments of m_GrowStep
				Grow( 1 );
				
				// simple copy from buffer to memory
				m_Data[ Position ] = buffer;
				
				// increment memory position
				Position++;
				
				if ( Position > Length )
					Length++;
			}
		}
		
		/// <summary>
		/// Reads all requested bytes or none; when too few remain, it returns 0 and Position does
		/// not move.
		/// </summary>
		public override int Read( byte[] _Buffer, int _Offset, int _Count)
		{
			// Only the bytes up to Length were written; a growable buffer's spare capacity is not
			// content.
			int BufferRemaining = Length - Position;
			int BufferRemainAfter = BufferRemaining - _Count;
			
			if ( BufferRemainAfter >= 0 ) // we are good, already have space residing in the buffer
			{
				// simple copy from memory to buffer
				int BytesCopied = 0;
				for ( int i=_Offset; i<_Offset+_Count; i++ )
				{
					_Buffer[i] = m_Data[Position+m_BufferBegin];
					
					// increment memory position
					Position++;
					
					if ( Position > m_BufferLength )
					{
						break;
					}
					
					BytesCopied++;
				}
				return BytesCopied;
			}
			else // we're dead, not enough bytes in here
			{
				// we didnt read anything and return this fact by returning 0 (=number of bytes read)
				return 0;
			}
		}
		
		public void Close()
		{
			
		}
		
		public byte[] ToArray()
		{
			// Position is saved and restored, so copying the content does not move the caller's
			// place.
			int OldPosition = Position;
			
			Seek(0, SeekOrigin.Begin);
			
			byte[] TempBuffer = new byte[ Length ];
			Read(TempBuffer, 0, Length );
			
			Seek(OldPosition, SeekOrigin.Begin);
			
			return TempBuffer;
		}
		
		/// <summary>
		/// Returns the backing array itself, which can be longer than Length.
		/// </summary>
		public byte[] GetBuffer()
		{
			return m_Data;
		}
		
		
		
		/// <summary>
		/// Byte order follows BitConverter on the running platform; a short read leaves old bytes
		/// in the scratch buffer.
		/// </summary>
		public int ReadInt32()
		{
			Read( m_ConversionBuffer, 0, 4 );
			return BitConverter.ToInt32( m_ConversionBuffer, 0 );
		}
		
		public uint ReadUInt32()
		{
			Read( m_ConversionBuffer, 0, 4 );
			return BitConverter.ToUInt32( m_ConversionBuffer, 0 );
		}
		
		public float ReadSingle()
		{
			Read( m_ConversionBuffer, 0, 4 );
			return BitConverter.ToSingle( m_ConversionBuffer, 0 );
		}
		
		public short ReadInt16()
		{
			Read( m_ConversionBuffer, 0, 2 );
			return BitConverter.ToInt16( m_ConversionBuffer, 0 );
		}
		
		public ushort ReadUInt16()
		{
			Read( m_ConversionBuffer, 0, 2 );
			return BitConverter.ToUInt16( m_ConversionBuffer, 0 );
		}
		
		public override byte ReadByte()
		{
			Read( m_ConversionBuffer, 0, 1 );
			return m_ConversionBuffer[0];
		}
		
		
		private void Resize( int _NewSize )
		{
			if ( m_Data == null )
			{
				m_Data = new byte[_NewSize];
				m_BufferLength = _NewSize;
			}
			else
			{
				if ( _NewSize > m_Data.Length )
				{
					byte[] TempData = m_Data;
					
					m_BufferLength = _NewSize;
					m_Data = new byte[_NewSize];
					for ( int i=0; i<TempData.Length; i++ )
					{
						m_Data[i] = TempData[i];
					}
				}
			}
		}
		
		/// <summary>
		/// Example with a step of 512: a shortfall of 600 gives 1+600/512 = 2 steps, so 1024 bytes
		/// are added.
		/// </summary>
		private void Grow(int _MinGrow)
		{
			if ( _MinGrow > 0 )
			{
				if ( !m_bResizable )
				{
					throw(new Exception("This memorystream is not resizable!!!"));
				}
				
				// The added 1 means at least one full step is added even when the shortfall is
				// smaller than a step.
				int AmountOfSteps = 1+(_MinGrow/m_GrowStep);
				Resize( m_Data.Length+(AmountOfSteps*m_GrowStep) );
			}
		}
		
		private int BufferRemain()
		{
			return (m_BufferLength - Position);
		}
	}
}
