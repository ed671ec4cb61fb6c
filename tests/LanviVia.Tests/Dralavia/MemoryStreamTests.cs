/*
 * Tests for Dralavia.IO.MemoryStream: a growable stream, a stream over part of an array, and a
 * fixed stream that reads nothing past its end and refuses to grow.
 */
using System;
using Xunit;
using DMemoryStream = Dralavia.IO.MemoryStream;
using DSeekOrigin = Dralavia.IO.SeekOrigin;

namespace DralaviaTests
{
	public class MemoryStreamTests
	{
		[Fact]
		public void AGrowableStreamKeepsWhatWasWrittenAndReadsItBack()
		{
			DMemoryStream ms = new DMemoryStream();
			byte[] data = new byte[600];
			for (int i = 0; i < data.Length; i++)
				data[i] = (byte)i;
			ms.Write(data, 0, data.Length);
			ms.Write(BitConverter.GetBytes(-7), 0, 4);

			Assert.Equal(604, ms.Length);
			// 604 bytes take a buffer of 1024.
			Assert.Equal(1024, ms.GetBuffer().Length);
			ms.Seek(-4, DSeekOrigin.End);
			Assert.Equal(-7, ms.ReadInt32());
			Assert.Equal(0, ms.Read(new byte[4], 0, 4));
			ms.Seek(2, DSeekOrigin.Begin);
			// Seeking to 2 and then 1 more gives position 3, where data[3] is 3.
			ms.Seek(1, DSeekOrigin.Current);
			Assert.Equal(3, ms.ReadByte());
			Assert.Equal(4, ms.Position);
			byte[] all = ms.ToArray();
			Assert.Equal(604, all.Length);
			// 599 cut to a byte is 87.
			Assert.Equal((byte)(599 % 256), all[599]);
		}

		[Fact]
		public void AStreamOverPartOfAnArrayHoldsJustThatPart()
		{
			byte[] buffer = { 9, 9, 1, 2, 3, 9 };
			DMemoryStream ms = new DMemoryStream(buffer, 2, 3);

			Assert.Equal(3, ms.Length);
			Assert.Equal(new byte[] { 1, 2, 3 }, ms.ToArray());
			ms.Seek(-1, DSeekOrigin.End);
			Assert.Equal(3, ms.ReadByte());
		}

		[Fact]
		public void AReadPastTheEndReadsNothingAndAFixedStreamDoesNotGrow()
		{
			DMemoryStream ms = new DMemoryStream(new byte[] { 1, 2, 3 });
			byte[] target = new byte[4];

			// Four bytes asked of three leaves nothing read and the position unmoved.
			Assert.Equal(0, ms.Read(target, 0, 4));
			Assert.Equal(0, ms.Position);
			Assert.Equal(2, ms.Read(target, 0, 2));
			Assert.Throws<Exception>(() => ms.Write(new byte[] { 7, 7 }, 0, 2));
			// Position 2 is the last free byte, so one more byte fits and the next does not.
			ms.WriteByte(8);
			Assert.Throws<Exception>(() => ms.WriteByte(7));
			Assert.Equal(new byte[] { 1, 2, 8 }, ms.ToArray());
		}
	}
}
