/*
 * Frames, encrypts, checksums, compresses and reassembles packets in one pooled byte array.
 * GNwPacketHeader reads and writes big-endian fields at fixed offsets of the array that GNwPacket
 * owns. GNwEncryptor steps two GNwFSM state streams whose states serve as XOR keystream and as AES
 * key material. On send, GNwPacket.Encrypt sets SizeChk from FSM 0, masks the serial, and
 * AES-encrypts then XORs everything from offset 18 with FSM 1. SetCheckSum then stores CRCs and
 * masks the header. On receive, CheckCheckSum and Decrypt undo these steps in reverse, saving and
 * rolling back FSM states so both ends advance one FSM step per packet.
 */
using System;

namespace GLib.Network
{
    /// <summary>
    /// Holds the two FSM streams plus two snapshot slots, so a caller can try a decryption and roll
    /// the streams back if it fails.
    /// </summary>
    [Serializable]
    public class GNwEncryptor
    {
        public const int AES_BLOCK_SIZE = 16;
        /// <summary>
        /// In the packet code, index 0 yields the SizeChk word and index 1 yields the AES keys and
        /// the XOR keystream.
        /// </summary>
        GNwFSM[] m_FSM;
        /// <summary>
        /// Snapshots taken by SaveState, restored by RollBackState; m_iStateFSM2 is the second,
        /// independent slot for SaveState2 and RollBackState2.
        /// </summary>
        int[] m_iStateFSM;
		int[] m_iStateFSM2;
        /// <summary>
        /// Each FSM is seeded from its own pair of integers; both snapshot slots start at zero
        /// until a Save call fills them.
        /// </summary>
        public GNwEncryptor( int iState1, int iState11, int iState2,int iState22)
		{
			m_FSM = new GNwFSM[2];
            m_FSM[0] = new GNwFSM(iState1, iState11);
			m_FSM[1] = new GNwFSM(iState2, iState22);

			m_iStateFSM	= new int[2];
			m_iStateFSM2	= new int[2]; 
		}
		/// <summary>
		/// Copies the FSM array entries and both snapshot slots of rhs into new arrays of length
		/// two.
		/// </summary>
		public GNwEncryptor( GNwEncryptor rhs )
		{
			m_FSM = new GNwFSM[2];
			rhs.m_FSM.CopyTo( m_FSM, 0 );
			m_iStateFSM	= new int[2];
			m_iStateFSM2	= new int[2]; 

			rhs.m_iStateFSM.CopyTo( m_iStateFSM, 0 );
			rhs.m_iStateFSM2.CopyTo( m_iStateFSM2, 0 );
		}

        public void Reset() { m_FSM[0].Reset(); m_FSM[1].Reset(); }

        /// <summary>
        /// Encrypts in place from iStartPos, drawing one fresh key from FSM iFSMIndex per block.
        /// Sizes under 16 return false and draw no keys. A trailing partial block is handled by
        /// encrypting the last 16 bytes again, overlapping the previous block.
        /// </summary>
        public bool AESEncrypt(byte[] piData, int iFSMIndex, int iSize, AESKeySize aesKeySize, int iStartPos)
        {
            if (iSize < AES_BLOCK_SIZE) return false;

            AES_KEY kEncryptKey = new AES_KEY();

            int nBlock = iSize / AES_BLOCK_SIZE;
            for (int it = 0; it < nBlock; ++it)
            {
                // get encrypt key
                _AESGetNextEncryptKey(iFSMIndex, aesKeySize, kEncryptKey);

                // encrypt
                int i = it * AES_BLOCK_SIZE + iStartPos;
                GUtAes.AES_encrypt(piData, piData, kEncryptKey, i, i);
            }

            // last block
            if (iSize % AES_BLOCK_SIZE != 0)
            {
                int iLastBlockSize = iSize % AES_BLOCK_SIZE;
                // For iSize 40: blocks at 0 and 16 use keys 1 and 2, then bytes 24..39 are
                // encrypted with key 3, which re-encrypts bytes 24..31.
                int iLastBlockStart = iSize - AES_BLOCK_SIZE;

                // get encrypt key
                _AESGetNextEncryptKey(iFSMIndex, aesKeySize, kEncryptKey);

                // encrypt
                int i = iLastBlockStart + iStartPos;
                GUtAes.AES_encrypt(piData, piData, kEncryptKey, i, i);
            }

            return true;
        }
		/// <summary>
		/// Records both FSM states in the first snapshot slot; SaveState2 fills the second slot the
		/// same way.
		/// </summary>
		public void SaveState()
		{
			m_iStateFSM[0]	= m_FSM[0].GetState();
			m_iStateFSM[1]	= m_FSM[1].GetState();
		}
		public void SaveState2()
		{
			m_iStateFSM2[0]	= m_FSM[0].GetState();
			m_iStateFSM2[1]	= m_FSM[1].GetState();
		}
		/// <summary>
		/// Advances both FSMs iCnt times; zero or a negative count leaves them unchanged.
		/// </summary>
		public void UpdateState( int iCnt )
		{
			for( int i=0; i<iCnt; i++ )
			{
				m_FSM[0].UpdateState();
				m_FSM[1].UpdateState();
			}
		}
		public void RollBackState2()
		{
			m_FSM[0].SetState( m_iStateFSM2[0] );
			m_FSM[1].SetState( m_iStateFSM2[1] );
		}
		public void RollBackState()
		{
			m_FSM[0].SetState( m_iStateFSM[0] );
			m_FSM[1].SetState( m_iStateFSM[1] );
		}
		public void UpdateStateOnce()
		{
			m_FSM[0].UpdateState();
			m_FSM[1].UpdateState();
		}
        /// <summary>
        /// Reverses AESEncrypt by drawing the keys in the same order but applying the final two in
        /// reverse order. With iSize 40: block 0 uses key 1, key 2 is cloned for block 16, key 3
        /// undoes the overlapping block at 24, and only then key 2 decrypts block 16.
        /// </summary>
        public bool AESDecrypt(byte[] piData, int iFSMIndex, int iSize, AESKeySize aesKeySize, int iStartPos)
        {
            if (iSize < AES_BLOCK_SIZE) return false;
            AES_KEY kDecryptKey = new AES_KEY();
            int i = iStartPos;

            int nBlock = iSize / AES_BLOCK_SIZE;
            // Stops one block early; i ends at the start of the last full block, which must wait
            // until any overlapping tail has been undone.
            for (int it = 0; it < nBlock - 1; ++it)
            {
                // get decrypt key
                _AESGetNextDecryptKey(iFSMIndex, aesKeySize, kDecryptKey);

                // decrypt
                int j = it * AES_BLOCK_SIZE + iStartPos;
                GUtAes.AES_decrypt(piData, piData, kDecryptKey, j, j);
                i = (it + 1) * AES_BLOCK_SIZE + iStartPos;
            }

            // last decrypt key
            _AESGetNextDecryptKey(iFSMIndex, aesKeySize, kDecryptKey);
			// A clone is kept because the next key draw overwrites kDecryptKey in place.
			AES_KEY kDecryptKey2	= kDecryptKey.MakeClone();

            // Only for a partial tail: the overlapping last 16 bytes were encrypted last, so they
            // are decrypted first; after that, the last full block is decrypted with the cloned
            // key.
            if (iSize % 16 != 0)
            {
                // last 2nd decrypt key
                _AESGetNextDecryptKey(iFSMIndex, aesKeySize, kDecryptKey);

                // decrypt
                int iLastBlockStart = iSize - AES_BLOCK_SIZE;
                int k = iLastBlockStart + iStartPos;
                GUtAes.AES_decrypt(piData, piData, kDecryptKey, k, k);
            }

            // decrypt 
            GUtAes.AES_decrypt(piData, piData, kDecryptKey2, i, i);
            
            return true;
        }

        /// <summary>
        /// XORs one integer with the current state of the chosen FSM and advances that FSM once;
        /// applying the same call to the result at the same state recovers the input.
        /// </summary>
        public int Encrypt(int iData, int iFSMIndex)
        {
            int iEncrypted = iData ^ m_FSM[iFSMIndex].GetState();
            m_FSM[iFSMIndex].UpdateState();

            return iEncrypted;
        }

        /// <summary>
        /// XORs iSize bytes from iStartPos in place with a keystream taken from FSM iFSMIndex. Each
        /// state supplies four bytes, lowest byte first, so 6 bytes consume 2 states. Running it
        /// again from the same state restores the bytes. It always returns true.
        /// </summary>
        public bool Encrypt(byte[] piData, int iFSMIndex, int iSize, int iStartPos)
        {
            int i;
            int num = 0;

            int j = iStartPos;
            byte[] temp = piData;
            for (i = 0; i < iSize; ++i)
            {
                // update encrypt key (40byte == 10 count)
                if ((i & 3) == 0)
                {
                    num = m_FSM[iFSMIndex].GetState();
                    m_FSM[iFSMIndex].UpdateState();
                }
                System.Char key = (System.Char)(num & 0xFF);
                
                num >>= 8;
                temp[j] ^= (byte)key;
				j++;

            }
            
            return true;
        }

        /// <summary>
        /// A negative length returns false and leaves piCheckSum as it was; otherwise the running
        /// CRC value is passed by ref to GUtCrc32.
        /// </summary>
        public static bool CalcChecksum( byte[] pcSrc, int iSrcLen, ref uint piCheckSum)
        {
            if (iSrcLen < 0) return false;

            GUtCrc32.CRC32CalcBuffer(pcSrc, (uint)iSrcLen, ref piCheckSum);

            return true;
        }

        /// <summary>
        /// Builds a key from aesKeySize/32 consecutive FSM states, for example 4 states for 128
        /// bits or 6 for 192. Each state is laid into four bytes in BitConverter's host byte order;
        /// the 32-byte buffer fits up to 8 states.
        /// </summary>
        void _AESGetNextEncryptKey(int iFSMIndex,AESKeySize aesKeySize, AES_KEY encryptKey)
        {
            int[] iKey = new int[8];

            byte[] byteKey = new byte[32];

			int nkeySizeInByte = (int)aesKeySize / 32;
            for (int i = 0; i < nkeySizeInByte; ++i)
            {
                iKey[i] = m_FSM[iFSMIndex].GetState();
                m_FSM[iFSMIndex].UpdateState();
				byte[] temp = System.BitConverter.GetBytes(iKey[i]);
                for (int j = 0; j < 4; ++j)
                {
					
					byteKey[i*4+j] = temp[j];
				}
            }

            GUtAes.AES_set_encrypt_key(byteKey, (int)aesKeySize, encryptKey);
        }

        /// <summary>
        /// Draws states exactly as the encrypt-key version does, so the same FSM position yields
        /// the matching key, expanded for decryption instead.
        /// </summary>
        void _AESGetNextDecryptKey(int iFSMIndex,AESKeySize aesKeySize, AES_KEY decryptKey)
        {
            int[] iKey = new int[8];
            byte[] byteKey = new byte[32];

			int nkeySizeInByte = (int)aesKeySize / 32;
            for (int i = 0; i < nkeySizeInByte; ++i)
            {
                iKey[i] = m_FSM[iFSMIndex].GetState();
                m_FSM[iFSMIndex].UpdateState();
                
				byte[] temp = System.BitConverter.GetBytes(iKey[i]);
                for (int j = 0; j < 4; ++j)
                {
					
					byteKey[i*4+j] = temp[j];
	
				}
            }

            GUtAes.AES_set_decrypt_key(byteKey, (int)aesKeySize, decryptKey);
        }
    }

     /// <summary>
     /// A view over a caller's byte array; the array is not copied, so every setter writes straight
     /// into the packet buffer.
     /// </summary>
     public class GNwPacketHeader
	{
		// GNwPacket 을 암호화하는 때에 DataSizeInPack() 에서 시작하는 부분
		// 이 변수가 변경이 되면, 전문 호환성이 깨진다.
		public const int ENCRYPT_START_POS = 18;
		
		byte[] m_pHeader;
		
		public GNwPacketHeader( byte[] pBuff )
		{
			m_pHeader = pBuff;
		}
		
		~GNwPacketHeader()
		{
			m_pHeader = null;
		}
		/// <summary>
		/// Layout: 0 header CRC, 4 total size, 8 SizeChk, 12 body CRC, each 4 bytes; 16 serial (2);
		/// 18 type; 19 time; 20 message number (2); 22 piece count; 23 piece number; 24 piece size
		/// (4); 28 compressed flag.
		/// </summary>
		public uint HeaderCheckSum
		{
			get { return (uint)GetValue32( 0); } 
			set { SetValue32( (int)value, 0); } 
		}
		public uint TotalSize
		{
			get {	return (uint)GetValue32( 4);	}
			set {	SetValue32( (int)value, 4);		}
		}
		public uint	SizeChk{
			get {	return (uint)GetValue32( 8);	}
			set {	SetValue32( (int)value, 8);		}
		}
		public uint	CheckSum{
			get {	return (uint)GetValue32( 12);	}
			set {	SetValue32( (int)value, 12);	}
		}
		public ushort	SerialNo {
			get {	return (ushort)GetValue16( 16);	}
			set {	SetValue16( (short)value, 16);	}
		}
		
		public byte	PacketType {
			get {	return (byte)GetValue8( ENCRYPT_START_POS );		}
			set {	SetValue8( (char)value, ENCRYPT_START_POS );		}
		}
		public byte	PacketTime
		{
			get {	return (byte)GetValue8( 19 ); }
			set {	SetValue8( (char)value, 19); }
		}
		public ushort MessageNo
		{
			get {	return (ushort)GetValue16( 20 ); }
			set {	SetValue16( (short)value, 20); }
		}
		public byte PieceCount {
			get {	return (byte)GetValue8( 22 );		}
			set {	SetValue8( (char)value, 22 );	}
		}
		public byte	PieceNo {
			get {	return (byte)GetValue8( 23 );		}
			set {	SetValue8( (char)value, 23 );	}
		}
		public uint	PieceSize	{
			get {	return (uint)GetValue32( 24 );	}
			set {	SetValue32( (int)value, 24 );	}
		}
		
		/// <summary>
		/// Zeroes the whole wrapped array, data area included, not just the 30 header bytes.
		/// </summary>
		public void Reset()
		{
			for( int i=0; i<m_pHeader.Length;	i++ ) m_pHeader[i] = (byte)0;
		}
		/// <summary>
		/// Any nonzero byte at offset 28 reads as compressed; the setter writes 1 or 0.
		/// </summary>
		public bool Compressed
		{
			get { return ( GetValue8( 28 ) == '\0' ) ? false : true;	}
			set { char c = (char)( value ? 1 : 0 ); SetValue8( c, 28 ); }
		}

		/// <summary>
		/// BitConverter reads in host order and NetworkToHostOrder turns that into the big-endian
		/// field value; bytes 00 00 01 00 read as 256.
		/// </summary>
		public int GetValue32( int iByteStart )	{
			int value = BitConverter.ToInt32( m_pHeader, iByteStart );
			int n = System.Net.IPAddress.NetworkToHostOrder(value);
			return n;
		}
		/// <summary>
		/// Converts to network order first, so the most significant byte lands at iByteStart.
		/// </summary>
		public void SetValue32( int v , int iByteStart){
			int value = System.Net.IPAddress.HostToNetworkOrder(v);
			byte[] temp = BitConverter.GetBytes(value);
			m_pHeader[iByteStart]  = temp[0];
			m_pHeader[++iByteStart] = temp[1];
			m_pHeader[++iByteStart] = temp[2];
			m_pHeader[++iByteStart] = temp[3];
			temp = null;
		}
		public short GetValue16( int iByteStart ){
			short value = BitConverter.ToInt16( m_pHeader, iByteStart );
			short n = System.Net.IPAddress.NetworkToHostOrder(value);
			return n;
		}
		public void SetValue16( short v , int iByteStart)	{

			short value = System.Net.IPAddress.HostToNetworkOrder(v);
			byte[] temp = BitConverter.GetBytes(value);
			m_pHeader[iByteStart]  = temp[0];
			m_pHeader[++iByteStart] = temp[1];
			temp = null;
		}
		/// <summary>
		/// Single bytes need no byte-order conversion; char is only a carrier for the byte value.
		/// </summary>
		public char GetValue8( int iByteStart ) {
			char c = (char)m_pHeader[iByteStart];
			return c;
		}
		public void SetValue8( char v, int iByteStart ) {
			m_pHeader[iByteStart] = (byte)v;
		}
		
    
	}


	/// <summary>
	/// Owns a pooled buffer laid out as 30 header bytes, data, then one EOM byte, and all size
	/// accessors derive from the TotalSize field stored in that buffer.
	/// </summary>
	public class GNwPacket: IDisposable
	{
		public const int	SLICABLE_PACKET_HEADER_SIZE = 30;
        public const int GNW_PIECE_COUNT_MAX = 8;
        public const int HEADER_SIZE_BITS = 240;
        public const int PACKET_HEADER_RESERVE_BITS = HEADER_SIZE_BITS;
		public const byte PACKET_EOM = 0xFF;
        public static readonly byte[] s_HeaderEncryptString = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public FnMergePacket DoPacketMerge;

        GNwPacketHeader m_packetHeader;
        byte[] m_pcData;
		/// <summary>
		/// Mirrors the last TotalSize written through DataSize(int); it is kept in this object, not
		/// read from the buffer.
		/// </summary>
		int m_iTotalSize2;//     // the value defined by client
		/// <summary>
		/// True while the 30 header bytes hold their masked form; SetCheckSum sets it and the
		/// header branch of CheckCheckSum clears it.
		/// </summary>
		bool m_bHeaderEncrypt;
		// 실제 m_pcData의 버퍼 사이즈는 CreateBuffer 에서 
		// 앞에 GCP_MESSAGE_HEADER_SIZE XOR Encryption Size(4) 
		// 뒤에 PACKET_EOM
		// Encypt Size = DataSize + 20
		int m_nAllocSize;
		/// <summary>
		/// Used by DataSize(-1) as the current data length.
		/// </summary>
		int m_nCurrentPos;
		
		int m_nSendCnt;

		uint m_nHeaderSize;

		/// <summary>
		/// Counts accepted pieces; the flags array stops the same piece number being counted twice.
		/// </summary>
		int m_nPiecesReceived = 0;
      bool[] m_pbPiecesReceived = new bool [GNW_PIECE_COUNT_MAX];
	
		/// <summary>
		/// A positive size allocates a buffer and header view; otherwise the packet has no buffer
		/// until AttachBuffer or Resize.
		/// </summary>
		public GNwPacket( int iBufferSize )
		{
			m_packetHeader = null;
			m_pcData = null;
			
			m_iTotalSize2	= 0;
			m_bHeaderEncrypt = false;
			m_nAllocSize = 0;
			m_nCurrentPos = 0;
			m_nSendCnt = 0;
			m_nHeaderSize = SLICABLE_PACKET_HEADER_SIZE;
			
			m_nSendCnt = 0;


            if (iBufferSize > 0)
            {
                _CreateBuffer(iBufferSize);
            }
            else
            {
                m_pcData = null;
            }
		}
        ~GNwPacket()
        {
            Dispose();
        }

        /// <summary>
        /// Returns the buffer to the pool at most once, because the field is cleared afterwards;
        /// the finalizer goes through the same path.
        /// </summary>
        public void Dispose()
        {
            if (m_pcData != null)
            {
                GUtMemoryStream.ReleaseBuffer(m_pcData);
                m_pcData = null;
            }
        }

        public byte[] GetData() { return m_pcData; }
        public uint HeaderSize() { return m_nHeaderSize; }
        /// <summary>
        /// TotalSize minus header minus the EOM byte; a TotalSize of 131 gives 100.
        /// </summary>
        public int DataSize() { return (int)(m_packetHeader.TotalSize - m_nHeaderSize) - 1; }      // -1 is EOM
        /// <summary>
        /// Writes TotalSize as data size plus 31, so 100 gives 131; passing -1 uses m_nCurrentPos
        /// instead.
        /// </summary>
        public void DataSize(int nSize) {
            if (nSize != -1)
            {
                uint n = (uint)(nSize) + m_nHeaderSize + 1;
                m_packetHeader.TotalSize = n;
                m_iTotalSize2 = (int)n;
            }
            else
            {
                uint n = (uint)m_nCurrentPos + m_nHeaderSize + 1;
                m_packetHeader.TotalSize = n;
                m_iTotalSize2 = (int)n;
            }
        }

		
		public uint TotalSize() { return m_packetHeader.TotalSize; }
		public int TotalSize2() { return m_iTotalSize2; }
		/// <summary>
		/// Same arithmetic as DataSize but based on the locally kept m_iTotalSize2.
		/// </summary>
		public int DataSize2() { return m_iTotalSize2 - (int)m_nHeaderSize -1; }
		
		public ushort SerialNo() { return m_packetHeader.SerialNo; }
		public void	SerialNo( ushort wSerialNo ) { m_packetHeader.SerialNo = wSerialNo; }
		
		public uint SizeChk() { return m_packetHeader.SizeChk; }
		public void SizeChk( uint n ) { m_packetHeader.SizeChk = n; }
		
		public uint CheckSum() { return m_packetHeader.CheckSum; }
		public void CheckSum( uint n ) { m_packetHeader.CheckSum = n; }
		
		public byte Time() { return m_packetHeader.PacketTime; }
		public void Time( byte btTime ) { m_packetHeader.PacketTime = btTime; }
		
		public void PieceCnt( byte btPieceCnt ) { m_packetHeader.PieceCount = btPieceCnt; }
		public byte PieceCnt() { return m_packetHeader.PieceCount; }
		
		public void	CurrentPieceNo( byte btCurrentPieceNo ) { m_packetHeader.PieceNo = btCurrentPieceNo; }
		public byte CurrentPieceNo()	{ return m_packetHeader.PieceNo; }
		
		public void	MessageNo( ushort wMessageNo ) { m_packetHeader.MessageNo = wMessageNo;}
		public ushort MessageNo()	{ return m_packetHeader.MessageNo;}
		
		public void	PieceSize( uint	wPieceSize )	{ m_packetHeader.PieceSize = wPieceSize; }
		public uint	PieceSize()	{ return m_packetHeader.PieceSize; }
		
		public void PacketType( byte b ) { m_packetHeader.PacketType = b;	}
		public byte PacketType()	{ return m_packetHeader.PacketType;}
		
		public bool IsCompressed() {	return m_packetHeader.Compressed;		}
		
		
		//압축은 전송 (dataSize) + 4
		//(원래 데이터 크기, 압축된 데이터) 
		//입력 compressBuffer의 실제 할당 크기를 보장 할 수 없으므로, 되도록 DataSize와 
		//Pass compressBuffer == null  인 경우, new로 할당 받는다.
		// compressBuffer 는 PacketData의 크기보다 작아서는 안된다.
		public int CompressedSize() {
			// Returns the big-endian integer at the start of the data area, which Compress writes
			// as the uncompressed data length; 0 when the flag is clear.
			if(IsCompressed() == false) 
				return 0;

			int bits	= BitConverter.ToInt32( m_pcData, (int)m_nHeaderSize );
			int n		= System.Net.IPAddress.NetworkToHostOrder(bits);
			return n;
			
		}
		/// <summary>
		/// Compresses the data area into a scratch buffer and writes it back after a 4-byte prefix
		/// holding the original length. This happens only when the result is smaller than the
		/// original. An already compressed packet returns true at once.
		/// </summary>
		public bool Compress( byte[] compressBuffer )
		{
			if( m_packetHeader.Compressed ) return true;
			
			uint nSize = GUtCompress.CompressBound( (uint) DataSize() );
            byte[] temp = null;
			
			if( compressBuffer != null)
			{
				if (compressBuffer.Length < nSize)
                {
                    System.Array.Resize(ref compressBuffer, (int)nSize);
                }
				
				temp = compressBuffer;
			}
			else
			{
                temp = GUtMemoryStream.AllocateBuffer((int)nSize);
			}
			
			byte[] pSrc = m_pcData;	
            uint nSrcSize = (uint)DataSize();
			if (GUtCompress.Compress(temp, 0, ref nSize, pSrc, (int)m_nHeaderSize, nSrcSize) == false) {
				if(compressBuffer == null)
					temp = null;
				return false;
			}
			
			// Example: 1000 bytes compressed to 300 give 304 bytes of data and a TotalSize of 335;
			// 998 compressed bytes would not fit under 1000, so the data stays unchanged and false
			// is returned.
			uint nAllocSize = (uint)(nSize + 4);
			if( nAllocSize < nSrcSize )
			{
				int bits = System.Net.IPAddress.HostToNetworkOrder((int) nSrcSize );
				byte[] v = BitConverter.GetBytes(bits);
			    v.CopyTo(pSrc, (int)m_nHeaderSize);
				Array.Copy(temp, 0, pSrc, m_nHeaderSize + 4, (long) nSize);
				
				DataSize((int)nAllocSize);
				m_packetHeader.Compressed = true;
			}
			
			if(compressBuffer == null)
				GUtMemoryStream.ReleaseBuffer(temp);
			temp = null;
			return m_packetHeader.Compressed;
		}
		
		
		
		/// <summary>
		/// Restores the data area from the prefix and compressed bytes. The packet buffer is not
		/// grown here, so its capacity must already hold the original length.
		/// </summary>
		public bool Uncompress( byte[] compressBuffer )
		{
			if( m_packetHeader.Compressed == false ) return true;
			
			int ibits = BitConverter.ToInt32(m_pcData, (int)m_nHeaderSize);
			uint nOriginSize = (uint)System.Net.IPAddress.NetworkToHostOrder(ibits);

            byte[] temp = null;
			
			if( compressBuffer != null)
			{
				if ((uint)compressBuffer.Length < nOriginSize)
                {
                    System.Array.Resize(ref compressBuffer, (int)nOriginSize);
                }
				
				temp = compressBuffer;
			}
			else
			{
                temp = GUtMemoryStream.AllocateBuffer((int)nOriginSize);
			}
			
			int	iStartPos = (int)m_nHeaderSize + 4;
			int iSrcSize = DataSize();
            GUtCompress.UnCompress(temp, 0, ref nOriginSize, m_pcData, iStartPos, (uint)iSrcSize);
            
            // The decompressed bytes overwrite the prefix and compressed data starting at the
            // header end, then DataSize resets TotalSize to match.
            System.Array.Copy(temp, 0 , m_pcData, (int)m_nHeaderSize, nOriginSize);
			DataSize((int)nOriginSize);
			m_packetHeader.Compressed = false;
			
			if(compressBuffer == null)
			{
				GUtMemoryStream.ReleaseBuffer(temp);
				temp = null;
			}
			
			return true;
		}
		
		/// <summary>
		/// Fills compressBuffer with the data area, decompressing if needed, while leaving the
		/// packet untouched. Because the parameter is ref, the resized array reaches the caller; a
		/// null buffer returns false.
		/// </summary>
		public bool ExtractTo( ref byte[] compressBuffer )
		{
			if(compressBuffer == null) return false;
			
			if(m_packetHeader.Compressed == false )
			{
				int iSize = DataSize();
				Array.Resize(ref compressBuffer, iSize);
				Array.Copy(m_pcData, (int)m_nHeaderSize, compressBuffer, 0, iSize);
				return true;
			}
			
			int ibits = BitConverter.ToInt32(m_pcData, (int)m_nHeaderSize);
			uint nOriginSize = (uint)System.Net.IPAddress.NetworkToHostOrder(ibits);
			System.Array.Resize(ref compressBuffer, (int)nOriginSize);
			
			int	iStartPos = (int)m_nHeaderSize + 4;
			int iSrcSize = DataSize();

			GUtCompress.UnCompress(compressBuffer, 0, ref nOriginSize, m_pcData, iStartPos, (uint)iSrcSize);
			return true;
		}
		
		/// <summary>
		/// Copies TotalSize bytes (header, data and EOM) into a packet sized for this data; fields
		/// such as the header-masked flag start fresh.
		/// </summary>
		public GNwPacket Clone() 
        {
			GNwPacket temp = new GNwPacket(DataSize());
			Array.Copy(m_pcData, temp.m_pcData, (int)TotalSize());
			return temp;
		}
		/// <summary>
		/// A delegate in DoPacketMerge takes over entirely; otherwise the other packet's data is
		/// appended after this one's, and a masked header refuses the merge.
		/// </summary>
		public bool MergePacket( GNwPacket pPacketToMerge )
        {
            if (DoPacketMerge != null)
            {
                return DoPacketMerge(this, pPacketToMerge);
            }
            else
            {
                if(m_bHeaderEncrypt) return false;

                int iDataSize1 = DataSize();
                int iDataSize2 = pPacketToMerge.DataSize();

                // For example, with 100 + 200 data bytes and a 30-byte header, the merge needs an
                // allocation of at least 330.
                if(iDataSize1 + iDataSize2 + HeaderSize() > m_nAllocSize) return false;

                Array.Copy(pPacketToMerge.m_pcData, (int)m_nHeaderSize, m_pcData, (int)m_nHeaderSize + iDataSize1, iDataSize2);
                DataSize(iDataSize1 + iDataSize2);
                return true;
            }
		}
		
		// note that m_nTotalSize equal to HeaderSize() + DataSize() + sizeof(PACKET_EOM)
		// this means we have to check buffer content is EOM or not 
		// to verify that the packet is complete.
		
		public void Resize( int iNewSize )
		{
            // Allocates a new pooled buffer of iNewSize plus header plus 20, copies the old
            // buffer's bytes and returns the old one to the pool. It then rebuilds size, EOM,
            // piece count and packet type.
            int oldSize = m_nAllocSize;
            m_nAllocSize = iNewSize + (int)m_nHeaderSize + 20;
            byte[] temp = m_pcData;

            m_pcData = GUtMemoryStream.AllocateBuffer(m_nAllocSize);
            m_packetHeader = new GNwPacketHeader(m_pcData);
            if (m_packetHeader == null)
            {
                GUtDebug.Print("GNwPacket:Error, cannot allocate memory");
            }

            if (temp != null)
            {
                Array.Copy(temp, m_pcData, oldSize);
                GUtMemoryStream.ReleaseBuffer(temp);
                temp = null;
            }

            // if you want to resize the packet,

            // new packet has default value on EOM, 
            // packetCnt (first header value is configured already (SetPacket(pPacketHeader)) )
            // DataSize is informed by give parameter
            uint nNewTotalSize = (uint)iNewSize;
            // DataSize must be set before SetEOM, since SetEOM finds the end from TotalSize.
            DataSize((int)nNewTotalSize);

            SetEOM();
            PieceCnt((byte)1);
            m_packetHeader.PacketType = 0x08;

		}
		
		/// <summary>
		/// Writes 0xFF at TotalSize - 1, so TotalSize must already be set.
		/// </summary>
		public void SetEOM()
		{
			m_pcData[TotalSize() - 1] = PACKET_EOM;
		}
		
		
		public bool CheckEOM()
		{
			return m_pcData[TotalSize() - 1]  == PACKET_EOM;
		}
		

		public int AllocateSize()
		{
			return m_nAllocSize;
		}
		
		
		// user interface 를 위한 함수들
		public void ResetPos()
		{
			m_nCurrentPos = 0;
		}
		public void HeaderReset()
		{
			if(m_packetHeader != null)  m_packetHeader.Reset();
		}
		
		// 빈 버퍼를 만들때 할당해야 하는 사이즈
		public static int PacketSize( int iPaketDataSize)
		{
			// Header plus one EOM byte on top of the data: 100 gives 131.
			return iPaketDataSize + SLICABLE_PACKET_HEADER_SIZE + 1;
		}
		
		/// <summary>
		/// Room for twice the data plus one header and EOM byte: 100 gives 231.
		/// </summary>
		public static int QueueSize( int iPacketDataSize)
		{
			return iPacketDataSize * 2 + SLICABLE_PACKET_HEADER_SIZE + 1;
		}
		
		/// <summary>
		/// Copies a piece's metadata and sets DataSize to PieceSize times the piece count as an
		/// upper bound; ReceivePiece trims it when the last piece arrives.
		/// </summary>
		public void SetPacketForReceive( GNwPacket pPiece)
		{
			int nPieceCnt = pPiece.PieceCnt();
			PacketType( pPiece.PacketType() );
			Time( pPiece.Time());
			MessageNo(pPiece.MessageNo() );
			PieceCnt((byte)nPieceCnt );

            // settting to reconstitute
			PieceSize( pPiece.PieceSize() );
			DataSize( (int)pPiece.PieceSize() * nPieceCnt );
		}

		/// <summary>
		/// Complete once the count of accepted pieces reaches the header's piece count.
		/// </summary>
		public bool AllPiecesReceived( ) { return m_nPiecesReceived == PieceCnt(); }
		bool PiecesReceived(int iTh) { return m_pbPiecesReceived[iTh]; }
		public void PiecesReceived(int iTh, bool b) { m_pbPiecesReceived[iTh] = b; }
		
		// 이 아래 함수들은 높은 level 프로그래머들은 사용하지 않아야 됨
		public bool Decrypt( GNwEncryptor pEncryptor, ref int iLastSerial, bool bUpdateState, bool bShowError)
		{
			// 현재 상태 백업
			pEncryptor.SaveState();
			// Both slots hold the state at entry here; the early returns below happen before any
			// FSM is advanced, so they need no rollback.
			pEncryptor.SaveState2();

			// 암호화 되어있던 serial number를 decrypt 하여 가져옴
			System.UInt16 dwOriginalSerial = (ushort) (m_packetHeader.SerialNo ^ (ushort)m_packetHeader.SizeChk);

			// The masked serial is undone by XOR with SizeChk, then compared with the last
			// accepted serial.
			int dwCurrentSerial = (int) (dwOriginalSerial - iLastSerial);
			
			// out of sequence
			if( dwCurrentSerial < 0 ){
				// A gap larger than 32765 backwards is treated as wrap-around: last 65530 and new
				// 2 give 2 + 65530 - 65530 - 1 = 1. Smaller backward gaps fail as out of order.
				if( 32765 < 0 - dwCurrentSerial)  {
					// wrap around
					dwCurrentSerial = ( (int)dwOriginalSerial + 65530 - iLastSerial - 1);
				}
				else {
					// out of order
					if (bShowError) GUtDebug.Print("GNwPacket::Encounter an out-of-order packet, undecryptable");
					return false;
				}
			}

			if( dwCurrentSerial == 0 ){
					if (bShowError) GUtDebug.Print("GNwPacket::Decrypt(), duplicated packet received");
					// iLastSerial 을 업데이트 하지 않아야 되고, 다른 에러 처리도 하지 않아야 됨
					return false;
			}
			
			// A gap of n skips n - 1 steps on both FSMs to catch up with the sender; slot 2 then
			// marks the state this packet was encrypted with.
			if( dwCurrentSerial > 1 )
			{
				// 1보다 크면, Fload packet loss 가 있을 수 있으므로 잘못된 패킷이다.
				// UDP 의 경우, 임시 처리 하자. 
				pEncryptor.UpdateState(dwCurrentSerial - 1);
				pEncryptor.SaveState2();
			}
			else {
				pEncryptor.SaveState2();
			}
			
			//SizeChk	    	
			uint nSizeChk = (uint) pEncryptor.Encrypt((int)m_packetHeader.TotalSize, 0);
			// Recomputes SizeChk with FSM 0. A mismatch means the size or the FSM position is
			// wrong, so the state is restored from before the call.
			if( nSizeChk != m_packetHeader.SizeChk )
			{
				if (bShowError) GUtDebug.Print("GNwPacket::Decrypt(), size check fail");
				pEncryptor.RollBackState();
				return false;
			}

            byte[] wSerialTemp = System.BitConverter.GetBytes((short)m_packetHeader.PacketType);
			
			int iDataSizeInPack		= DataSizeInPack();
			
			//Serial diff 에 따른 서로 다른 AESKeySize 사용
			bool bSerialDiffOdd = (( dwOriginalSerial ^ iDataSizeInPack ) & (0x0001)) != 0;
			AESKeySize curAESKeySize = bSerialDiffOdd ? 
				AESKeySize.AESKeySize_128Bits : AESKeySize.AESKeySize_192Bits;
			int nKeySizeInByte			= (int)curAESKeySize / 32;


			// The sender drew its AES keys from FSM 1 before its XOR pass, so the XOR keystream
			// starts after those draws. For 40 bytes with 128-bit keys, 3 blocks times 4 states
			// give 12 steps; sizes under 16 drew no keys.
			int nBlocks = iDataSizeInPack / GNwEncryptor.AES_BLOCK_SIZE;
			int nLeftBlocks = (iDataSizeInPack % GNwEncryptor.AES_BLOCK_SIZE == 0) ? 0 : 1;
			// substract aes key size
			int iKeyDistance = (iDataSizeInPack < GNwEncryptor.AES_BLOCK_SIZE) ? 0 : nKeySizeInByte * (nBlocks + nLeftBlocks );

			// Update StateFSM[1] along how far from latest serial
			pEncryptor.UpdateState(iKeyDistance);
            
			// decrypt all data after serial and packet type
			

			pEncryptor.Encrypt(GetData(), 1, iDataSizeInPack, GNwPacketHeader.ENCRYPT_START_POS);

			// decrypt again for aes key init
			pEncryptor.RollBackState2();

			// aes decrypt all data
			pEncryptor.AESDecrypt(GetData(), 1, iDataSizeInPack, curAESKeySize, GNwPacketHeader.ENCRYPT_START_POS);

			// The unmasked serial is written back so that later code and iLastSerial see the plain
			// value.
			m_packetHeader.SerialNo = dwOriginalSerial;

			// Accepting moves the FSMs exactly one step past this packet's state, matching the
			// sender's RollBackState plus UpdateStateOnce; a peek restores the state from before
			// the call.
			if (bUpdateState) 
			{
				pEncryptor.RollBackState2();
				iLastSerial = (int)m_packetHeader.SerialNo;

				// FSM 한번만 업데이트 
				pEncryptor.UpdateStateOnce();
			}
			else 
			{
				// 이전 상태로 rollback
				pEncryptor.RollBackState();
			}
			
			return true;
		}
		
		/// <summary>
		/// Counts bytes from the packet type at offset 18 through the EOM, so a TotalSize of 131
		/// gives 113; the last 12 header bytes are encrypted with the data.
		/// </summary>
		public int DataSizeInPack() {
   			//TotalSize 는 Header Size 까지 포함한 Total Size 임
			return (int)TotalSize() - GNwPacketHeader.ENCRYPT_START_POS;
		}
		
		// header encrytion 되지 마라 ~
		// 조각난 데이터를 재조립할 때 필요한 함수 하루에 한번 쓰일까? 말까?
		public bool ReceivePiece( GNwPacket pPiece, byte[] pcompressBuff )
		{
			// Rejects piece numbers beyond the count or the 8-piece limit, and pieces already
			// received.
			int iPieceNo	= pPiece.CurrentPieceNo();
			int nPieceCnt = PieceCnt();
			
			if( iPieceNo >= nPieceCnt || iPieceNo >= GNW_PIECE_COUNT_MAX || PiecesReceived(iPieceNo) ){
				return false;
			}
			
			if( iPieceNo > nPieceCnt ) return false;

            uint dwPieceSize = pPiece.PieceSize();

			int iDataSize = pPiece.DataSize();
			
			// 압축되서 들어왔을 때... 불행하게도 MTU 사이즈 범위 내에 들어오지 않을 때만 제구실을 함.
			// 무작위 패킷공격에는 안습
			if( pPiece.IsCompressed())
			{
				pPiece.ExtractTo(ref pcompressBuff);
                // Each piece lands at header end plus piece number times PieceSize, so pieces may
                // arrive in any order.
                System.Array.Copy(pcompressBuff, 0, m_pcData, m_nHeaderSize + iPieceNo * dwPieceSize, pcompressBuff.Length);
				iDataSize = pcompressBuff.Length;
			}
			else
            {
                System.Array.Copy(pPiece.GetData(), m_nHeaderSize, m_pcData, m_nHeaderSize + iPieceNo * dwPieceSize, iDataSize);
            }
			
			PiecesReceived(iPieceNo, true);
			m_nPiecesReceived++;

            // The last piece may be short: with 3 pieces of 500 and a final piece of 200, DataSize
            // drops from 1500 to 1500 - 300 = 1200.
            if (iPieceNo == nPieceCnt - 1)
            {
                //last piece of fragmentation
                uint n1 = (uint)iDataSize;
                uint n2 = (uint)DataSize();
                DataSize((int)(n2 - (dwPieceSize - n1)));
            }

            if (m_nPiecesReceived == nPieceCnt)
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Capacity is data size plus header plus 20 bytes of slack; the header view wraps the new
		/// buffer.
		/// </summary>
		void _CreateBuffer(int iBufferSize)
		{
			m_packetHeader = null;
			if(m_pcData != null) GUtMemoryStream.ReleaseBuffer(m_pcData);
			m_pcData = null;
		
			m_nAllocSize = iBufferSize+ (int)m_nHeaderSize+20;
			m_pcData = GUtMemoryStream.AllocateBuffer(m_nAllocSize);
			m_packetHeader = new GNwPacketHeader(m_pcData);
		}
		
		/// <summary>
		/// Hands the buffer to the caller; Dispose will no longer return it to the pool.
		/// </summary>
		public byte[] DetachBuffer()
		{
            byte[] temp = m_pcData;
            m_packetHeader = null;
            m_pcData = null;
            m_nAllocSize = 0;
            m_nCurrentPos = 0;
			
			return temp;
		}
		
		/// <summary>
		/// Wraps the given buffer without changing the recorded allocation size or current
		/// position.
		/// </summary>
		public void AttachBuffer(byte[] pcBuffer)
		{
			m_pcData = pcBuffer;
			m_packetHeader = new GNwPacketHeader(m_pcData);
		}
		
		public void MarkHeadEncrypted()	{ m_bHeaderEncrypt = true;	}
		

		/// <summary>
		/// The header branch unmasks the header if needed, then checks the CRC of the 30 header
		/// bytes computed with the stored header CRC zeroed. The body branch clears the header CRC
		/// for good, then checks the CRC of TotalSize bytes with the body CRC zeroed. Both restore
		/// the stored value before comparing.
		/// </summary>
		public bool CheckCheckSum( bool bHeader ){
			if(TotalSize() < 0 ) return false;

			if(bHeader)
			{
				if( m_bHeaderEncrypt )
				{
					_EncyrptLite( m_pcData, (int)HeaderSize(), s_HeaderEncryptString, s_HeaderEncryptString.Length);
					m_bHeaderEncrypt = false;
				}

				uint v	= m_packetHeader.HeaderCheckSum;
				m_packetHeader.HeaderCheckSum = 0;
				uint c = 0;
				GNwEncryptor.CalcChecksum(m_pcData, (int)HeaderSize(), ref c);
				m_packetHeader.HeaderCheckSum = v;
				
				if( v != c) {
					GUtDebug.Print("GNwPacket::CheckHeaderCheckSum(), checksum fail");
					return false;
				}
				return true;
			}
			else
			{
				ResetCheckSum(true);
				
				uint v = m_packetHeader.CheckSum;
				m_packetHeader.CheckSum = 0;
				uint c = 0;
				
				GNwEncryptor.CalcChecksum(m_pcData, (int)TotalSize(), ref c);

				m_packetHeader.CheckSum = v;
				
				if( v != c) {
					GUtDebug.Print("GNwPacket::CheckCheckSum(), checksum fail");
					return false;
				}
				return true;
			}
		}
		
		/// <summary>
		/// XORs the first iCount bytes with pEncrypt, cycling through it from index 4. With a
		/// 16-byte table, byte 11 uses entry 15 and byte 12 wraps to entry 0. A second call
		/// restores the bytes.
		/// </summary>
		public static void _EncyrptLite( byte[] pBytes,  int iCount,  byte[]pEncrypt,  int iCountEncrypt)
		{
            int iIndex = 4;// sizeof(DWORD)
            int i = 0;

            for (int j = 0; j < iCount; ++j)
            {
                pBytes[i] = (byte)(pBytes[i] ^ pEncrypt[iIndex]);
				++iIndex;
                ++i;
                iIndex %= iCountEncrypt;
            }
		}
		
		/// <summary>
		/// Computes the body CRC over TotalSize bytes with the CheckSum field zeroed. The header
		/// CRC is then computed over 30 bytes, starting from the running body CRC value.
		/// </summary>
		public void SetCheckSum() {
			// calulate checksum
			m_packetHeader.CheckSum = 0;
			uint iCrc = 0;
			GNwEncryptor.CalcChecksum(m_pcData, (int)TotalSize(), ref iCrc);
			m_packetHeader.CheckSum = iCrc;


			// calcuate checksum of packet header
			m_packetHeader.HeaderCheckSum = 0;
            GNwEncryptor.CalcChecksum(m_pcData, (int)HeaderSize(), ref iCrc);
            m_packetHeader.HeaderCheckSum = iCrc;
			
			// encrypt the header with the fixed key
			if( m_bHeaderEncrypt == false) {
				
				// The flag stops a second call from masking the header twice, since a second XOR
				// pass would unmask it.
				_EncyrptLite( m_pcData, (int)HeaderSize(), s_HeaderEncryptString, s_HeaderEncryptString.Length);
				m_bHeaderEncrypt = true;
			}
		}
		public void ResetCheckSum( bool bHeader){
			if(bHeader) {
				m_packetHeader.HeaderCheckSum = 0;
			}
			else {
				m_packetHeader.CheckSum = 0;
			}
		}
		
		
		public bool IsHeaderEncrypt()
		{
			return m_bHeaderEncrypt;
		}
		
		
		/// <summary>
		/// Saves the state, derives SizeChk from FSM 0 and the total size, then masks the serial
		/// with it. The data from offset 18 is AES-encrypted and then XOR-encrypted with FSM 1, and
		/// the FSMs finally advance one step past the saved state.
		/// </summary>
		public bool Encrypt(GNwEncryptor pEncryptor)
		{
			pEncryptor.SaveState();

			// calc SizeChk
			int iSizeChk	= pEncryptor.Encrypt((int)m_packetHeader.TotalSize, 0);
			m_packetHeader.SizeChk = (uint)iSizeChk;
			
			// calc Serial
			System.UInt16 wSerialNo = m_packetHeader.SerialNo;
			// The unmasked serial is kept in wSerialNo for the key-size choice; Decrypt recovers
			// it by XOR with SizeChk.
			System.UInt16 wOriginalSerial	= (ushort) (wSerialNo ^ (ushort)m_packetHeader.SizeChk);
			
			m_packetHeader.SerialNo = wOriginalSerial;
			
			
			int iDataSizeInPack	= DataSizeInPack();
			
			//Serial diff 에 따른 서로 다른 AESKeySize 사용
			bool bSerialDiffOdd = (( wSerialNo ^ (ushort)iDataSizeInPack ) & (0x0001)) != 0;
			AESKeySize curAESKeySize = bSerialDiffOdd ? 
				AESKeySize.AESKeySize_128Bits : AESKeySize.AESKeySize_192Bits;

			// AES runs before the XOR pass; Decrypt depends on this order when it skips the key
			// draws before removing the XOR layer.
			pEncryptor.AESEncrypt(GetData(), 1, iDataSizeInPack, curAESKeySize, GNwPacketHeader.ENCRYPT_START_POS);
			
			// encrypt	
			pEncryptor.Encrypt(GetData(), 1, iDataSizeInPack, GNwPacketHeader.ENCRYPT_START_POS);
			
			// revert state encrypted
			pEncryptor.RollBackState();
			// Each packet moves the streams exactly one step no matter how much key material it
			// drew.
			pEncryptor.UpdateStateOnce();


			return true;
		}

       
        /// <summary>
        /// Set DoPacketMerge to one of these to replace the default append merge; its return value
        /// becomes MergePacket's result.
        /// </summary>
        public delegate bool FnMergePacket(GNwPacket packet1, GNwPacket packet2);
	}
}
