/*
 * Tests for the block storage CDataStorage: data is written per id, read back, versioned, cleared,
 * checksummed, and saved to and loaded from a file or stream. A storage with very few blocks makes
 * spreading over blocks, reuse of freed blocks and running out of room show up with small inputs.
 * A broken header must be cleared on load.
 */
using System;
using System.IO;
using Xunit;

namespace DralaviaTests
{
	public class DataStorageTests
	{
		// 4 ids, blocks of 64 bytes (52 for data); the block area starts at 64.
		static CDataStorage Small(int _Blocks)
		{
			return new CDataStorage(_Blocks, 4, 64);
		}

		/// <summary>
		/// Bytes as i*7 plus the seed, cut to a byte, so different seeds give different data of the
		/// same length.
		/// </summary>
		static byte[] Bytes(int _Count, int _Seed)
		{
			byte[] data = new byte[_Count];
			for (int i = 0; i < _Count; i++)
				data[i] = (byte)(i * 7 + _Seed);
			return data;
		}

		[Fact]
		public void DataSpreadOverSeveralBlocksIsReadBack()
		{
			CDataStorage storage = Small(8);
			byte[] data = Bytes(130, 1);
			// 130 bytes in 52-byte data blocks take three blocks: 52, 52 and 26.
			storage.WriteDataBlock(1, data);
			storage.WriteDataBlock(2, Bytes(10, 2));

			Assert.Equal(data, storage.ReadDataBlock(1, null));
			// The passed 4-byte array is smaller than the data, yet all 10 bytes come back.
			Assert.Equal(Bytes(10, 2), storage.ReadDataBlock(2, new byte[4]));
		}

		[Fact]
		public void ADifferentVersionReadsAsNull()
		{
			CDataStorage storage = Small(8);
			// Stored under version 2, so reads with no version or version 1 must give null.
			storage.WriteDataBlock(0, Bytes(5, 3), 2);

			Assert.Null(storage.ReadDataBlock(0, null));
			Assert.Null(storage.ReadDataBlock(0, null, 1));
			Assert.Equal(Bytes(5, 3), storage.ReadDataBlock(0, null, 2));
		}

		[Fact]
		public void ClearingFreesTheBlocksForOtherIds()
		{
			// 150 bytes take three of the four blocks.
			CDataStorage storage = Small(4);
			storage.WriteDataBlock(0, Bytes(150, 4));
			// Id 1's three blocks fit into the four only if clearing id 0 gave its blocks back.
			storage.ClearBlock(0);
			storage.WriteDataBlock(1, Bytes(150, 5));

			Assert.Equal(Bytes(150, 5), storage.ReadDataBlock(1, null));
			// A cleared or never written id reads as empty, not null.
			Assert.Empty(storage.ReadDataBlock(0, null));
			storage.ClearAll();
			Assert.Empty(storage.ReadDataBlock(1, null));
		}

		[Fact]
		public void TheChecksumIsTheCrc32OfTheStoredData()
		{
			CDataStorage storage = Small(8);
			byte[] data = Bytes(60, 6);
			storage.WriteDataBlock(3, data);

			Assert.Equal((int)System.IO.Hashing.Crc32.HashToUInt32(data), storage.GetDataBlockChecksum(3));
			// An id never written and an id beyond the 4 ids both give 0.
			Assert.Equal(0, storage.GetDataBlockChecksum(2));
			Assert.Equal(0, storage.GetDataBlockChecksum(99));
		}

		[Fact]
		public void SavedDataLoadsIntoANewStorage()
		{
			string file = Path.Combine(Path.GetTempPath(), "dralavia-storage-" + Guid.NewGuid() + ".bin");
			try
			{
				CDataStorage storage = Small(8);
				storage.WriteDataBlock(0, Bytes(120, 7), 3);
				storage.WriteDataBlock(2, Bytes(20, 8));
				storage.Save(file);
				storage.WriteDataBlock(2, Bytes(21, 9));
				// Saving again over the same file must replace what it held.
				storage.Save(file);
				// a shorter start of the same data, and the same data under a new version
				storage.WriteDataBlock(2, Bytes(15, 9));
				storage.WriteDataBlock(0, Bytes(120, 7), 4);
				storage.Save(file);

				CDataStorage loaded = Small(8);
				loaded.Load(file);
				Assert.Equal(Bytes(120, 7), loaded.ReadDataBlock(0, null, 4));
				Assert.Equal(Bytes(15, 9), loaded.ReadDataBlock(2, null));
				Assert.Equal(storage.GetDataBlockChecksum(0), loaded.GetDataBlockChecksum(0));
				Assert.Empty(loaded.ReadDataBlock(1, null));
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void DataThatDoesNotFitIsNotStoredAndReadsAsNull()
		{
			CDataStorage storage = Small(2);
			// 200 bytes need four 52-byte blocks but only two exist; the test expects neither id
			// to read back.
			storage.WriteDataBlock(0, Bytes(200, 1));
			storage.WriteDataBlock(1, Bytes(10, 2));

			Assert.Null(storage.ReadDataBlock(0, null));
			Assert.Null(storage.ReadDataBlock(1, null));
		}

		[Fact]
		public void ABrokenHeaderIsClearedOnLoad()
		{
			MemoryStream ms = new MemoryStream();
			Small(8).Save(ms, true);
			// The entry at offset 20 is the one the comment ties to id 1.
			ms.Position = 16 + 4;
			ms.Write(BitConverter.GetBytes(50), 0, 4);	// id 1 starts at block 50 of 8

			CDataStorage loaded = Small(8);
			loaded.Load(ms);
			Assert.Empty(loaded.ReadDataBlock(1, null));
		}
	}
}
