/*
 * Stores numbered records ("ids") in a fixed pool of equal-size blocks and saves them to a file or
 * stream. Each record is a chain of blocks linked by next indices. Its header holds the size, the
 * start block, the version and a checksum. The stream begins with a table of 16-byte headers. The
 * block region starts at m_BlocksBegin, and block i sits at m_BlocksBegin + i *
 * m_BlockDataSizeRaw. WriteDataBlock and ReadDataBlock work on the in-memory arrays, which hold
 * free and dirty flags. Save writes dirty parts in place, and Load rebuilds the arrays and repairs
 * broken links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dralavia;

public class CDataStorage
{

    public CDataStorage()
        : base()
    {
        // With the defaults (8192-byte raw blocks, 128 blocks, 32 ids), each block holds 8180
        // bytes of user data and the block region starts at offset 8192.
        Init(8192, 128, 32);
    }

    public CDataStorage(int _NumBlocks, int _NumBlockIds, int _RawBlockSize)
        : base()
    {
        Init(_RawBlockSize, _NumBlocks, _NumBlockIds);
    }

    void Init(int _RawBlockSize, int _NumBlocks, int _NumBlockIds)
    {
        this.m_BlockDataSizeRaw = _RawBlockSize;
        this.m_NumBlocks = _NumBlocks;
        this.m_NumBlockIds = _NumBlockIds;

        this.m_BlockDataSize = this.m_BlockDataSizeRaw - BLOCK_HEADER_SIZE;
        // Rounds the header table size up to a multiple of the raw block size; this mask rounds
        // correctly only for power-of-two sizes. Defaults: 32 * 16 = 512, then (512 + 8191) &
        // ~8191 = 8192.
        this.m_BlocksBegin = (this.m_NumBlockIds * HEADER_SIZE + this.m_BlockDataSizeRaw - 1) & ~(this.m_BlockDataSizeRaw - 1);

        // Every header starts unused (start index -1) and every block starts free, and both start
        // dirty, so the first Save writes all headers.
        this.m_Blocks = new CDataBlock[m_NumBlocks];
        this.m_Headers = new CDataHeader[m_NumBlockIds];

        for (int i = 0; i < this.m_NumBlockIds; ++i)
        {
            this.m_Headers[i] = new CDataHeader();
        }

        for (int i = 0; i < this.m_NumBlocks; ++i)
        {
            this.m_Blocks[i] = new CDataBlock();
        }

        string msg = "CDataSave Init()\nSettings:\n";
        msg += "Max:\t\t" + this.m_NumBlockIds + " BlockIds\n";
        msg += "Max:\t\t" + this.m_NumBlocks + " Blocks with " + this.m_BlockDataSize + "Bytes\n";
        msg += "Max netto capacity:\t" + this.m_NumBlocks * this.m_BlockDataSize + "Bytes (" + (this.m_NumBlocks * this.m_BlockDataSize) / 1024 + "kByte) \n";
        msg += "Max savegame size:\t" + (this.m_BlocksBegin + this.m_NumBlocks * this.m_BlockDataSizeRaw) + "Bytes (" + (this.m_BlocksBegin + this.m_NumBlocks * this.m_BlockDataSizeRaw) / 1024 + "kBytes";
        Log(msg);
    }

    public void Load(string _Filename)
    {
        System.IO.FileStream fs = new System.IO.FileStream(_Filename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read);
        if (fs != null)
        {
            Load(fs);
            fs.Close();
        }
    }

    /// <summary>
    /// Logs how many ids and blocks are in use and how many user bytes are stored; LogError calls
    /// it after every error.
    /// </summary>
    public void PrintUsageStatistics()
    {
        int usedheaders = 0;
        int usedblocksfull = 0;
        int usedblockspartly = 0;
        int bytesstored = 0;

        for (int i = 0; i < m_Headers.Length; i++)
        {
            // A header counts as used when it has a start block, and its DataSize is added as
            // stored bytes.
            if (m_Headers[i].m_StartBlockIdx >= 0)
            {
                ++usedheaders;
                bytesstored += m_Headers[i].DataSize;
            }
        }

        for (int i = 0; i < m_Blocks.Length; i++)
        {
            if (m_Blocks[i].UsedSize > 0)
            {
                // A block counts as full only when its used size equals the full data size; any
                // smaller non-zero size counts as partly used.
                if (m_Blocks[i].UsedSize == m_BlockDataSize)
                {
                    ++usedblocksfull;
                }
                else
                {
                    ++usedblockspartly;
                }
            }
        }

        string msg = "Used " + usedheaders + " of " + m_Headers.Length + " available ids\n";
        msg += "Used " + (usedblocksfull + usedblockspartly) + " of " + m_NumBlocks + " available blocks" +
            " (partly: " + usedblockspartly + " full: " + usedblocksfull + ")\n";
        msg += "Stored: " + bytesstored + "Bytes userdata\n";
        Log(msg);
    }

    public void Save(string _Filename)
    {
        Save(_Filename, false);
    }

    /// <summary>
    /// The file is opened without truncation, so Save overwrites only the bytes it writes and
    /// everything else keeps the file's previous contents.
    /// </summary>
    public void Save(string _Filename, bool _bForceWriteUnchanged)
    {
        System.IO.FileStream fs = new System.IO.FileStream(_Filename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
        if (fs != null)
        {
            Save(fs, _bForceWriteUnchanged);
            fs.Close();
        }
    }

    /// <summary>
    /// A header record is four Int32 values (data size, start block, version, checksum), and a
    /// block header is three (used size with flags, checksum, next index), all in BitConverter's
    /// machine byte order.
    /// </summary>
    private const int HEADER_SIZE = 16;			// size for baseheader
    private const int BLOCK_HEADER_SIZE = 12;	// size for Block header
    private int m_NumBlocks;					// number of blocks
    private int m_NumBlockIds;					// number of Ids
    private int m_BlockDataSize;				// datasize for one block (count wo header)
    private int m_BlockDataSizeRaw;				// raw size for a data block (incl. header)
    private int m_BlocksBegin;					// start position for blocks

    /// <summary>
    /// m_Blocks is indexed by block index and m_Headers by id; chains link blocks through these
    /// indices.
    /// </summary>
    private CDataBlock[] m_Blocks;
    private CDataHeader[] m_Headers;


    /// <summary>
    /// Reads the whole header table, then loads only the blocks reachable from some header. Blocks
    /// that no header reaches keep their constructor state: free, dirty and empty.
    /// </summary>
    public void Load(System.IO.Stream _stream)
    {

        // Headers are read back to back from offset 0, which matches Save placing header i at i *
        // HEADER_SIZE.
        _stream.Position = 0;
        for (int i = 0; i < m_Headers.Length; ++i)
        {
            m_Headers[i] = CDataHeader.FromStream(_stream);
            // A header whose start index lies past the block array, or whose size is negative or
            // larger than all blocks together, is reset to unused instead of being trusted.
            if (m_Headers[i].m_StartBlockIdx >= m_Blocks.Length ||
                m_Headers[i].DataSize < 0 ||
                m_Headers[i].DataSize > m_NumBlocks * m_BlockDataSize)
            {
                sLogError("Header(" + i + ") has invalid block index or data size");
                m_Headers[i].Clear();
            }
        }

        // Marks blocks already read, so a block shared by two chains or reached again through a
        // cycle is loaded only once and the walk cannot loop forever.
        bool[] loadedblocks = new bool[m_Blocks.Length];
        for (int i = 0; i < m_Headers.Length; ++i)
        {
            int blockidx = m_Headers[i].m_StartBlockIdx;
            while (blockidx >= 0 && !loadedblocks[blockidx])
            {
                _stream.Position = m_BlocksBegin + blockidx * m_BlockDataSizeRaw;
                m_Blocks[blockidx] = CDataBlock.FromStream(_stream, this.m_BlockDataSize);
                loadedblocks[blockidx] = true;
                int nextblockidx = m_Blocks[blockidx].m_NextBlockIdx;
                // A next index that is out of range or points to a block already loaded is cut to
                // -1, which ends this chain at the current block.
                if (nextblockidx >= m_Blocks.Length || (nextblockidx >= 0 && loadedblocks[nextblockidx]))
                {
                    sLogError("Block(" + blockidx + ") has invalid next block index: " + nextblockidx);
                    m_Blocks[blockidx].m_NextBlockIdx = -1;
                    nextblockidx = -1;
                }
                blockidx = nextblockidx;
            }
        }

        // Only logs what it finds; Load goes on whatever the result is.
        DoSanityChecks();
    }


    /// <summary>
    /// Writes dirty headers first, then walks the chains of the headers just written and writes
    /// their dirty blocks. A block whose header was not written is skipped even if it is dirty,
    /// unless _bForceWriteUnchanged forces every header and block.
    /// </summary>
    public void Save(System.IO.Stream _stream, bool _bForceWriteUnchanged)
    {
        bool[] headerswritten = new bool[m_Headers.Length];
        _stream.Position = 0;
        // first write all dirty Headers
        for (int i = 0; i < m_Headers.Length; ++i)
        {
            headerswritten[i] = m_Headers[i].IsDirty || _bForceWriteUnchanged;
            if (headerswritten[i])
            {
                // Position is set per header because clean headers are skipped and leave gaps in
                // the sequence.
                _stream.Position = i * HEADER_SIZE;
                // The dirty bit is cleared before ToStream, so the stored size word holds no dirty
                // flag and the header loads back as clean.
                m_Headers[i].IsDirty = false;
                m_Headers[i].ToStream(_stream);
            }
        }

        // then write all blocks
        for (int i = 0; i < m_Headers.Length; ++i)
        {
            if (headerswritten[i])
            {
                int blockidx = m_Headers[i].m_StartBlockIdx;
                int lastblockidx = -1;
                // The walk stops at -1 or at a block whose next index points to itself.
                while (blockidx >= 0 && blockidx != lastblockidx)
                {
                    CDataBlock curblock = m_Blocks[blockidx];
                    if (curblock.IsDirty || _bForceWriteUnchanged)
                    {
                        curblock.IsDirty = false;
                        _stream.Position = m_BlocksBegin + blockidx * m_BlockDataSizeRaw;
                        curblock.ToStream(_stream);
                    }

                    lastblockidx = blockidx;
                    blockidx = curblock.m_NextBlockIdx;
                }
            }
        }
    }

    /// <summary>
    /// Clears every id and frees all its blocks; the cleared headers are dirty and will be written
    /// by the next Save.
    /// </summary>
    public void ClearAll()
    {
        for (int i = 0; i < m_Headers.Length; i++)
        {
            ClearBlock(i);
        }
    }


    public void ClearBlock(int _BlockId)
    {
        if (m_Headers[_BlockId].m_StartBlockIdx >= 0)
        {
            CDataBlock curblock = m_Blocks[m_Headers[_BlockId].m_StartBlockIdx];
            while (curblock != null)
            {
                // The next block is taken before Clear, because Clear resets m_NextBlockIdx to -1
                // and would cut the walk short.
                CDataBlock nextblock = GetNextBlockForBlock(curblock);
                curblock.Clear();
                curblock = nextblock;
            }
        }
        m_Headers[_BlockId].Clear();
    }

    public void WriteDataBlock(int _BlockId, byte[] _Data)
    {
        WriteDataBlock(_BlockId, _Data, 0);
    }

    /// <summary>
    /// Stores _Data under the id, reusing its chain and taking free blocks as it grows. The header
    /// only becomes dirty and gets a new checksum if its size, its version or some block's content
    /// changed.
    /// </summary>
    public void WriteDataBlock(int _BlockId, byte[] _Data, int _Version)
    {
        CDataHeader dataheader = GetDataHeaderForId(_BlockId);
        CDataBlock currentBlock = GetStartBlockForHeader(dataheader);
        // When no free block exists for an unused id, nothing is stored and the header stays as it
        // was.
        if (currentBlock == null) return;

        if (dataheader.DataSize != _Data.Length || dataheader.m_Version != _Version)
            dataheader.IsDirty = true;
        dataheader.DataSize = _Data.Length;
        dataheader.m_Version = _Version;

        // Each block takes up to m_BlockDataSize bytes, and copiedsize is the running offset into
        // _Data. With 20000 bytes and 8180 per block, the offsets go 8180, 16360, 20000, so three
        // blocks are used and the last holds 3640 bytes. Empty data still claims one block and
        // writes a size of 0.
        int copiedsize = currentBlock.CopyFromArray(_Data, 0, m_BlockDataSize);
        if (currentBlock.IsDirty)
            dataheader.IsDirty = true;

        while (copiedsize < dataheader.DataSize)
        {
            if (currentBlock.m_NextBlockIdx < 0)
            {
                // The chain grows by claiming the first free block in the pool; existing links are
                // reused as they are.
                currentBlock.m_NextBlockIdx = GetEmptyBlockIdx();
            }
            int nextblockidx = currentBlock.m_NextBlockIdx;
            // No free block left (logged): the rest is not stored, so reading this id gives null.
            if (nextblockidx < 0)
                break;
            currentBlock = m_Blocks[nextblockidx];
            copiedsize = currentBlock.CopyFromArray(_Data, copiedsize, m_BlockDataSize);
            if (currentBlock.IsDirty)
            {
                dataheader.IsDirty = true;
            }
        }
        if (dataheader.IsDirty)
        {
            // The header checksum covers the whole _Data array and is only recomputed when
            // something changed.
            dataheader.m_Crc = (int)CChecksumCalculator.Instance.ComputeChecksum(_Data);
        }


    }

    public byte[] ReadDataBlock(int _BlockId, byte[] _Data)
    {
        return ReadDataBlock(_BlockId, _Data, 0);
    }

    /// <summary>
    /// Returns null on a version mismatch or a broken chain. The caller's buffer is reused when it
    /// is at least DataSize long, so the result may be longer than the stored data. An id with no
    /// chain claims a free block as its start through GetStartBlockForHeader.
    /// </summary>
    public byte[] ReadDataBlock(int _BlockId, byte[] _Data, int _Version)
    {
        CDataHeader dataheader = GetDataHeaderForId(_BlockId);
        if (dataheader.m_Version != _Version) return null;
        CDataBlock currentBlock = GetStartBlockForHeader(dataheader);
        if (currentBlock == null) return null;

        if (_Data == null || _Data.Length < dataheader.DataSize)
            _Data = new byte[dataheader.DataSize];

        int copiedsize = currentBlock.CopyToArray(_Data, 0, m_BlockDataSize);

        // Follows the chain until DataSize bytes are copied; a missing or out-of-range link
        // discards the partial result.
        while (copiedsize < dataheader.DataSize)
        {
            int nextblockidx = currentBlock.m_NextBlockIdx;
            if (nextblockidx < 0 || nextblockidx >= m_Blocks.Length)
            {
                LogError("Error no such block idx!: " + nextblockidx);
                return null;
            }
            currentBlock = m_Blocks[nextblockidx];
            copiedsize = currentBlock.CopyToArray(_Data, copiedsize, m_BlockDataSize);
        }
        return _Data;
    }

    /// <summary>
    /// Ids past the end of the header table return 0.
    /// </summary>
    public int GetDataBlockChecksum(int _BlockId)
    {
        if (_BlockId < m_Headers.Length)
            return m_Headers[_BlockId].m_Crc;
        else
            return 0;
    }


    /// <summary>
    /// First-fit linear scan that claims the block at once by clearing its free flag; -1 means the
    /// pool is exhausted.
    /// </summary>
    private int GetEmptyBlockIdx()
    {
        for (int i = 0; i < m_NumBlocks; ++i)
        {
            if (m_Blocks[i].IsFree)
            {
                m_Blocks[i].IsFree = false;
                return i;
            }
        }
        LogError("No more free blocks available");
        return -1;
    }

    private CDataHeader GetDataHeaderForId(int _Id)
    {
        return m_Headers[_Id];
    }

    /// <summary>
    /// Returns the id's first block, allocating and recording one if the header has none yet;
    /// returns null only when no block is free.
    /// </summary>
    private CDataBlock GetStartBlockForHeader(CDataHeader _DataHeader)
    {
        CDataBlock currentBlock = null;
        if (_DataHeader.m_StartBlockIdx < 0)
        {
            int idx = GetEmptyBlockIdx();
            if (idx < 0)
            {
                LogError("No more free blocks available");
                return null;
            }
            currentBlock = m_Blocks[idx];
            _DataHeader.m_StartBlockIdx = idx;
        }
        else
        {
            currentBlock = m_Blocks[_DataHeader.m_StartBlockIdx];
        }
        return currentBlock;
    }

    /// <summary>
    /// Returns null for a null block, for the end of a chain and for an out-of-range next index,
    /// logging only the last case.
    /// </summary>
    private CDataBlock GetNextBlockForBlock(CDataBlock _DataBlock)
    {
        if (_DataBlock != null)
        {
            if (_DataBlock.m_NextBlockIdx >= 0)
            {
                if (_DataBlock.m_NextBlockIdx < m_Blocks.Length)
                {
                    return m_Blocks[_DataBlock.m_NextBlockIdx];
                }
                else
                {
                    LogError("Error no such block idx!: " + _DataBlock.m_NextBlockIdx);
                }
            }
        }
        return null;
    }



    /// <summary>
    /// Runs three checks: no two headers share a start block, no two blocks share a successor, and
    /// every non-free block is reached from some header. Only the first two make it return false;
    /// unreached blocks are just logged.
    /// </summary>
    private bool DoSanityChecks()
    {
        bool ret = true;
        // Maps each start block index to the first header that used it, so a duplicate can name
        // both headers in the log.
        Dictionary<int, int> headerused = new Dictionary<int, int>(m_Headers.Length);
        for (int i = 0; i < m_Headers.Length; i++)
        {
            if (m_Headers[i].m_StartBlockIdx != -1)
            {
                if (headerused.ContainsKey(m_Headers[i].m_StartBlockIdx))
                {
                    CDralaviaDebug.LogError("Header(" + i + ") First Block index double entry: Index: " + m_Headers[i].m_StartBlockIdx + " already in headeridx: " + headerused[m_Headers[i].m_StartBlockIdx]);
                    ret = false;
                }
                else
                {
                    headerused[m_Headers[i].m_StartBlockIdx] = i;
                }
            }
        }
        Dictionary<int, int> blockused = new Dictionary<int, int>(m_Blocks.Length);
        for (int i = 0; i < m_Blocks.Length; i++)
        {
            if (m_Blocks[i].m_NextBlockIdx != -1)
            {
                if (blockused.ContainsKey(m_Blocks[i].m_NextBlockIdx))
                {
                    CDralaviaDebug.LogError("Block(" + i + ") Next Block index double entry: Index: " + m_Blocks[i].m_NextBlockIdx + " already in blockidx: " + blockused[m_Blocks[i].m_NextBlockIdx]);
                    ret = false;
                }
                else
                {
                    blockused[m_Blocks[i].m_NextBlockIdx] = i;
                }
            }
        }

        // Starts with every non-free block and removes each one reached from a header; whatever is
        // left is unreachable.
        Dictionary<int, object> markedblocks = new Dictionary<int, object>(m_Blocks.Length);
        for (int i = 0; i < m_Blocks.Length; i++)
        {
            if (!m_Blocks[i].IsFree)
                markedblocks.Add(i, null);
        }

        for (int i = 0; i < m_Headers.Length; i++)
        {
            int firstblockidx = m_Headers[i].m_StartBlockIdx;
            int lastblockidx = -1;
            while (firstblockidx >= 0 && firstblockidx != lastblockidx)
            {
                markedblocks.Remove(firstblockidx);
                lastblockidx = firstblockidx;
                firstblockidx = m_Blocks[firstblockidx].m_NextBlockIdx;
            }
        }

        foreach (int blockidx in markedblocks.Keys)
        {
            CDralaviaDebug.LogError("BlockIdx : " + blockidx + " seems not to be references by any header or other block");
        }
        return ret;
    }

    #region private helperclasses

    static void Log(string _Message)
    {
        CDralaviaDebug.Log(_Message);
    }

    /// <summary>
    /// Error output from an instance also prints usage statistics; the static sLogError is used
    /// where no instance is available (nested classes, Load).
    /// </summary>
    private void LogError(string _Message)
    {
        sLogError(_Message);
        PrintUsageStatistics();
    }

    static void sLogError(string _Message)
    {
        CDralaviaDebug.LogError(_Message);
    }

    /// <summary>
    /// One fixed-size block of a chain. The free and dirty flags are stored inside the used-size
    /// word, so ToStream also writes the free flag to disk.
    /// </summary>
    private class CDataBlock
    {
        internal CDataBlock()
        {
            m_NextBlockIdx = -1;
            this.IsFree = true;
            this.IsDirty = true;
        }

        internal void ToStream(System.IO.Stream _Stream)
        {
            _Stream.Write(System.BitConverter.GetBytes(this.m_UsedSize), 0, 4);
            _Stream.Write(System.BitConverter.GetBytes(this.m_Crc), 0, 4);
            _Stream.Write(System.BitConverter.GetBytes(this.m_NextBlockIdx), 0, 4);
            // Only the used bytes are written; the rest of the block's slot in the stream is left
            // untouched.
            if (this.UsedSize > 0)
            {
                _Stream.Write(this.m_Data, 0, this.UsedSize);
            }
        }

        /// <summary>
        /// If the 12-byte header cannot be read in full, the block keeps its constructor state
        /// (free, dirty, no next block, no data buffer). Otherwise the flags come from the stored
        /// size word.
        /// </summary>
        internal static CDataBlock FromStream(System.IO.Stream _Stream, int _BlockDataSize)
        {
            // read and create block from stream
            CDataBlock retblock = new CDataBlock();
            byte[] headerbuffer = new byte[BLOCK_HEADER_SIZE];
            if (_Stream.Read(headerbuffer, 0, BLOCK_HEADER_SIZE) == BLOCK_HEADER_SIZE)
            {
                retblock.m_UsedSize = System.BitConverter.ToInt32(headerbuffer, 0);
                retblock.m_Crc = System.BitConverter.ToInt32(headerbuffer, 4);
                retblock.m_NextBlockIdx = System.BitConverter.ToInt32(headerbuffer, 8);
                retblock.m_Data = new byte[_BlockDataSize];
                // A stored used size larger than the block is clamped so the data read stays
                // inside m_Data.
                if (retblock.UsedSize > _BlockDataSize)
                {
                    CDataStorage.sLogError("Error creating CDataBlock: used size " + retblock.UsedSize + " exceeds block size");
                    retblock.UsedSize = _BlockDataSize;
                }
                if (retblock.UsedSize > 0)
                {
                    if (_Stream.Read(retblock.m_Data, 0, retblock.UsedSize) != retblock.UsedSize)
                    {
                        CDataStorage.sLogError("Error creating CDataBlock");
                    }
                }
            }
            return retblock;
        }

        /// <summary>
        /// Copies min(remaining, _BlockDataSize) bytes from _Offset and returns the new offset.
        /// Example: length 20000, offset 16360, block size 8180 gives 3640 bytes copied and 20000
        /// returned.
        /// </summary>
        internal int CopyFromArray(byte[] _Data, int _Offset, int _BlockDataSize)
        {
            if (this.m_Data == null)
            {
                this.m_Data = new byte[_BlockDataSize];
            }
            int sizetocopy = (_Data.Length - _Offset >= _BlockDataSize) ? _BlockDataSize : _Data.Length - _Offset;
            this.UsedSize = sizetocopy;
            System.Buffer.BlockCopy(_Data, _Offset, this.m_Data, 0, sizetocopy);
            int oldcrc = m_Crc;
            // The checksum spans the whole buffer, including old bytes past UsedSize, and the
            // block becomes dirty only when the checksum changes.
            m_Crc = (int)CChecksumCalculator.Instance.ComputeChecksum(m_Data);
            if (oldcrc != m_Crc)
                this.IsDirty = true;
            _Offset += sizetocopy;
            return _Offset;
        }

        /// <summary>
        /// Copies min(remaining space in _Data, _BlockDataSize) bytes into _Data at _Offset, sets
        /// UsedSize to that count and returns the new offset.
        /// </summary>
        internal int CopyToArray(byte[] _Data, int _Offset, int _BlockDataSize)
        {
            int sizetocopy = (_Data.Length - _Offset >= _BlockDataSize) ? _BlockDataSize : _Data.Length - _Offset;
            this.UsedSize = sizetocopy;
            if (sizetocopy == 0)
                return _Offset;
            System.Buffer.BlockCopy(this.m_Data, 0, _Data, _Offset, sizetocopy);
            _Offset += sizetocopy;
            return _Offset;
        }

        /// <summary>
        /// Frees the block and breaks its link but keeps the m_Data buffer for reuse.
        /// </summary>
        internal void Clear()
        {
            this.m_NextBlockIdx = -1;
            this.UsedSize = 0;
            this.IsFree = true;
            this.IsDirty = true;
            this.m_Crc = 0;
        }

        private int m_UsedSize;	// size of this block (used)
        // bit 29: free block
        // bit 30: dirty block

        internal int m_Crc;
        internal int m_NextBlockIdx;   // -1: none
        internal byte[] m_Data;		// Data

        /// <summary>
        /// The getter keeps the low 28 bits. Example: a word of 0x60000010 reads as size 16 with
        /// both the free and the dirty flag set.
        /// </summary>
        internal int UsedSize
        {
            get
            {
                return m_UsedSize & 0x0FFFFFFF;
            }
            set
            {
                // The setter keeps the two flag bits, so a size must fit below bit 28 or it would
                // change the flags.
                m_UsedSize = value | (m_UsedSize & 0x20000000) | (m_UsedSize & 0x40000000);
            }
        }

        internal bool IsDirty
        {
            get
            {
                return 0 != (m_UsedSize & 0x40000000);
            }
            set
            {
                if (value)
                    m_UsedSize |= 0x40000000;
                else
                    m_UsedSize &= ~0x40000000;
            }
        }

        internal bool IsFree
        {
            get
            {
                return 0 != (m_UsedSize & 0x20000000);
            }
            set
            {
                if (value)
                    m_UsedSize |= 0x20000000;
                else
                    m_UsedSize &= ~0x20000000;
            }
        }
    };

    /// <summary>
    /// Record header for one id; the dirty flag is stored in bit 30 of the size word.
    /// </summary>
    private class CDataHeader
    {
        public int m_StartBlockIdx;		// First used block idx
        public int m_Version;
        public int m_Crc;

        internal CDataHeader()
        {
            this.m_StartBlockIdx = -1;
            this.m_DataSize = 0;
            this.IsDirty = true;
        }

        /// <summary>
        /// Field order here must match FromStream: size, start block, version, checksum.
        /// </summary>
        internal void ToStream(System.IO.Stream _Stream)
        {
            _Stream.Write(System.BitConverter.GetBytes(this.m_DataSize), 0, 4);
            _Stream.Write(System.BitConverter.GetBytes(this.m_StartBlockIdx), 0, 4);
            _Stream.Write(System.BitConverter.GetBytes(this.m_Version), 0, 4);
            _Stream.Write(System.BitConverter.GetBytes(this.m_Crc), 0, 4);
        }

        /// <summary>
        /// A short read leaves the default header (unused and dirty).
        /// </summary>
        internal static CDataHeader FromStream(System.IO.Stream _Stream)
        {
            // read and create header from stream
            CDataHeader retheader = new CDataHeader();
            byte[] headerbuffer = new byte[HEADER_SIZE];
            if (_Stream.Read(headerbuffer, 0, HEADER_SIZE) == HEADER_SIZE)
            {
                retheader.m_DataSize = System.BitConverter.ToInt32(headerbuffer, 0);
                retheader.m_StartBlockIdx = System.BitConverter.ToInt32(headerbuffer, 4);
                retheader.m_Version = System.BitConverter.ToInt32(headerbuffer, 8);
                retheader.m_Crc = System.BitConverter.ToInt32(headerbuffer, 12);
            }
            return retheader;
        }

        internal void Clear()
        {
            this.m_StartBlockIdx = -1;
            this.m_DataSize = 0;
            this.IsDirty = true;
            this.m_Crc = 0;
        }


        private int m_DataSize;	// if 0 not used		: bit30: dirty flag

        internal int DataSize
        {
            get
            {
                return m_DataSize & (~0x40000000);
            }
            set
            {
                // The dirty bit is kept and the value is ORed in, so sizes must stay below bit 30.
                m_DataSize = value | (m_DataSize & 0x40000000);
            }
        }

        internal bool IsDirty
        {
            get
            {
                return 0 != (m_DataSize & 0x40000000);
            }
            set
            {
                if (value)
                    m_DataSize |= 0x40000000;
                else
                    m_DataSize &= ~0x40000000;
            }
        }
    };



    #endregion // class
}
