/*
 * Defines network-synchronized value elements that a GScSyncObj owns and replicates through
 * GUtMemoryStream bit streams. GScElement holds the shared metadata (id, sync level, owning group,
 * timestamp, bit length, flags), serializes the common format header, and runs the change path: a
 * subclass setter checks _IsModifiable, stores and clamps the value, then calls Update. Update
 * advances the timestamp, marks the element dirty in its sync object and, when enabled, pushes it
 * straight to subscribed stubs. GScFloat and GScInteger add a ranged value and derive a compact
 * bit length from that range, writing values as offsets from the minimum when fewer than 32 bits
 * suffice. Writer and reader must agree on flags and format data, because the reader decodes with
 * its own bit length, minimum and error.
 */
namespace GLib
{
	namespace Network
	{
		// ####################################################################
		/// <summary>
		/// The base class of synchronize element
		/// </summary>
		public abstract class GScElement
		{
			/// <summary>
			/// Tagged value holder that elements fill through ToValue; ElementType records which
			/// CLSTP_ kind is stored, and each getter and Compare consults it before touching
			/// m_Data.
			/// </summary>
			public class ValueType
			{
				/// <summary>
				/// The fields are separate and do not overlap, so only the one matching ElementType
				/// carries meaning; the others keep whatever was last written to them.
				/// </summary>
				private struct UnionData
				{
					public bool bValue;
					public int iValue;
					public long lValue;
					public float fValue;
					public string psValue;
					public string pwsValue;
				}

				/// <summary>
				/// One of the CLSTP_ constants; a new holder starts as CLSTP_ELEMENT, which no
				/// getter accepts, so every getter returns its fallback until an Assign call sets a
				/// kind.
				/// </summary>
				private int          ElementType;
				private UnionData    m_Data = new UnionData();

				public ValueType()
				{
					this.ElementType = CLSTP_ELEMENT;
				}

				/// <summary>
				/// Copies psValue or pwsValue for the two string kinds and lValue for every other
				/// kind, then takes the kind tag from rhs.
				/// </summary>
				private ValueType(ValueType rhs)
				{
					if (rhs.ElementType == CLSTP_STRING)
						this.m_Data.psValue = rhs.m_Data.psValue;
					else if (rhs.ElementType == CLSTP_STRINGW)
						this.m_Data.pwsValue = rhs.m_Data.pwsValue;
					else
						this.m_Data.lValue = rhs.m_Data.lValue;

					this.ElementType = rhs.ElementType;
				}

				~ValueType()
				{
				}

				/// <summary>
				/// On a kind mismatch each getter returns a fallback instead of failing: false
				/// here, -1 for the numeric getters and string.Empty for the string getters, so a
				/// stored -1 and a mismatch look the same to the caller.
				/// </summary>
				public bool ToBool()
				{
					if (this.ElementType == CLSTP_BOOL) return this.m_Data.bValue;
					return false;
				}

				public int ToInt()
				{
					if (this.ElementType == CLSTP_INTEGER) return this.m_Data.iValue;
					return -1;
				}

				public long ToLongLong()
				{
					if (this.ElementType == CLSTP_LONGLONG) return this.m_Data.lValue;
					return -1;
				}

				public float ToFloat()
				{
					if (this.ElementType == CLSTP_FLOAT) return this.m_Data.fValue;
					return -1;
				}

				public string ToValueString()
				{
					if (this.ElementType == CLSTP_STRING) return this.m_Data.psValue;
					return string.Empty;
				}

				public string ToValueStringW()
				{
					if (this.ElementType == CLSTP_STRINGW) return this.m_Data.pwsValue;
					return string.Empty;
				}

				/// <summary>
				/// Each Assign overload first switches the kind through _ResetType, then writes
				/// only the field of that kind.
				/// </summary>
				public void Assign(bool b)
				{
					this._ResetType(CLSTP_BOOL);
					this.m_Data.bValue = b;
				}

				public void Assign(int val)
				{
					this._ResetType(CLSTP_INTEGER);
					this.m_Data.iValue = val;
				}

				public void Assign(long val)
				{
					this._ResetType(CLSTP_LONGLONG);
					this.m_Data.lValue = val;
				}

				public void Assign(float val)
				{
					this._ResetType(CLSTP_FLOAT);
					this.m_Data.fValue = val;
				}

				public void AssignString(string val)
				{
					this._ResetType(CLSTP_STRING);
					this.m_Data.psValue = val;
				}

				public void AssignStringW(string val)
				{
					this._ResetType(CLSTP_STRINGW);
					this.m_Data.pwsValue = val;
				}

				/// <summary>
				/// Values of different kinds never compare equal; a holder still at CLSTP_ELEMENT
				/// has no case in the switch, so two fresh holders also compare unequal. Floats are
				/// compared exactly, with no tolerance.
				/// </summary>
				public bool Compare(ValueType rhs)
				{
					if (rhs.ElementType != this.ElementType) return false;

					switch (this.ElementType)
					{
					case CLSTP_INTEGER:
						return this.m_Data.iValue == rhs.m_Data.iValue;

					case CLSTP_FLOAT:
						return this.m_Data.fValue == rhs.m_Data.fValue;

					case CLSTP_STRING:
						return this.m_Data.psValue == rhs.m_Data.psValue;

					case CLSTP_STRINGW:
						return this.m_Data.pwsValue == rhs.m_Data.pwsValue;

					case CLSTP_LONGLONG:
						return this.m_Data.lValue == rhs.m_Data.lValue;

					case CLSTP_BOOL:
						return this.m_Data.bValue == rhs.m_Data.bValue;
					}

					return false;
				}

				/// <summary>
				/// Acts only when the kind actually changes: it drops the old string field, sets
				/// the new tag, and seeds a new string kind with an empty string, so a string
				/// getter never returns null right after a kind change. Reassigning the same kind
				/// leaves the current data in place.
				/// </summary>
				private void _ResetType(int newType)
				{
					if (this.ElementType != newType)
					{
						if (this.ElementType == CLSTP_STRING) this.m_Data.psValue = null;
						if (this.ElementType == CLSTP_STRINGW) this.m_Data.pwsValue = null;

						this.ElementType = newType;

						if (this.ElementType == CLSTP_STRING) this.m_Data.psValue = string.Empty;
						if (this.ElementType == CLSTP_STRINGW) this.m_Data.pwsValue = string.Empty;
					}
				}
			}

			/// <summary>
			/// Handles only a stream whose StreamType() is 1 and casts it to GUtMemoryStream; any
			/// other stream returns false with nothing written. Layout: 8-bit class type, 16-bit
			/// list position, the optional format header, then the value without an empty-flag bit.
			/// </summary>
			public static bool WriteToStream(GUtStream pStream, GScElement pElement, bool bFormatInfo)
			{
				if (pStream.StreamType() != 1) return false;

				GUtMemoryStream pMemStream = (GUtMemoryStream)pStream;
				pMemStream.WriteUInteger((uint)pElement.ClassType(), 8);
				pMemStream.Write(pElement._m_iPositionInList, 16);
				if (bFormatInfo != false) pElement._SerializeFormatTo(pMemStream);
				pElement.SerializeTo(pMemStream, false);
				return true;
			}

			/// <summary>
			/// Mirror of WriteToStream: bFormatInfo must equal the writer's flag, or the value bits
			/// would be read as format data. Returns null for an unsupported stream or an unknown
			/// class type.
			/// </summary>
			public static GScElement ReadFromStream(GUtStream pStream, bool bFormatInfo)
			{
				if (pStream.StreamType() != 1) return null;

				GUtMemoryStream pMemStream = (GUtMemoryStream)pStream;
				uint iClassType = 0;
				pMemStream.ReadUInteger(ref iClassType, 8);
				// The class type read from the stream selects the concrete subclass; the new
				// element is not attached to a sync object here.
				GScElement pElement = GScSyncObj._NewElement((int)iClassType);
				if (pElement == null) return null;

				ushort wPosInList = 0;
				pMemStream.Read(ref wPosInList, 16);
				pElement._m_iPositionInList = wPosInList;
				if (bFormatInfo != false) pElement._SerializeFormatFrom(pMemStream);
				pElement.SerializeFrom(pMemStream, false, false);
				return pElement;
			}

			/// <summary>
			/// Header is 57 bits: 16-bit id, 8-bit sync level, 16-bit group id, 8 reserved bits,
			/// 7-bit bit length, then one bit each for read-only and keep-in-range. Seven bits hold
			/// bit lengths up to 127, enough for the 32-bit maximum used here.
			/// </summary>
			internal bool _SerializeFormatTo(GUtMemoryStream pStream)
			{
				if (pStream.GetLastError(false) != 0) return false;

				int wBeforePos = (int)pStream.GetPosBit();
				pStream.Write(this._m_iID, 16);
				pStream.Write((short)this._m_iSyncLevel, 8);
				pStream.Write(this._m_wBelongGroupID, 16);
				// Reserved byte, always written as zero and discarded by the reader, so both sides
				// keep the same bit offset.
				char cSaveForUse = '\0';
				pStream.Write(cSaveForUse, 8);			
				pStream.Write(this._m_btBitLen, 7);
				pStream.Write(this._m_bReadOnly);
				pStream.Write(this._m_bKeepValueInRange);
				if (pStream.GetLastError(false) == 0) return true;

				// On a stream error the position is moved back to where the header started, so a
				// failed write leaves no partial header behind.
				pStream.Seek(wBeforePos, true);
				return false;
			}

			/// <summary>
			/// Reads fields in exactly the order _SerializeFormatTo writes them. The bit length
			/// comes from the stream here, so the sender's compact encoding is adopted without
			/// recomputing it. Unlike the writer, this method does not rewind on failure.
			/// </summary>
			internal bool _SerializeFormatFrom(GUtMemoryStream pStream)
			{
				if (pStream.GetLastError(false) != 0) return false;

				pStream.Read(ref this._m_iID, 16);					//描述元素id
				int iSyncLevel = 0;
				pStream.Read(ref iSyncLevel, 8);					//描述元素同步等级
				this._m_iSyncLevel = (sbyte)iSyncLevel;
				pStream.Read(ref this._m_wBelongGroupID, 16);		//描述元素所属同步对象id
				byte cSaveForUse = 0;
				pStream.Read(ref cSaveForUse, 8);					//保留位
				pStream.Read(ref this._m_btBitLen, 7);				//描述元素值的bit长度
				bool bFlag = false;
				pStream.Read(ref bFlag);							//描述元素是否只读
				this._m_bReadOnly = bFlag;
				pStream.Read(ref bFlag);							//描述元素是否保持范围
				this._m_bKeepValueInRange = bFlag;
				if (pStream.GetLastError(false) == 0) return true;
				return false;
			}

			/// <summary>
			/// Defaults: sync level 99, group id and timestamp set to INVALID_ELEMENT_POS, 32-bit
			/// encoding, and first-time sync enabled. The element has no sync object until
			/// _SetSyncObj is called.
			/// </summary>
			public GScElement()
			{
				this._m_pSyncObj = null;
				this._m_iID = 0;
				this._m_iSyncLevel = 99;
				this._m_wBelongGroupID = INVALID_ELEMENT_POS;
				this._m_wTimeStamp = INVALID_ELEMENT_POS;
				this._m_btBitLen = 32;
				this._m_bReadOnly = false;
				this._m_bChanged = false;
				this._m_bKeepValueInRange = false;
				this._m_iPositionInList = INVALID_ELEMENT_POS;
				this._m_bSendImmediately = false;
				this._m_bSyncInFirstTime = true;
				this._m_iUpdateFrequencyID = 0;
			}

			~GScElement()
			{
			}            

			/// <summary>
			/// Get element id
			/// </summary>
			/// <returns>element id</returns>
			public int ElementID()
			{
				return (int)this._m_iID;
			}

			/// <summary>
			/// Set element id
			/// </summary>
			/// <param name="iID">element id</param>
			public void ElementID(int iID)
			{
				// The id is stored as a ushort, so only the low 16 bits survive; for example 70000
				// becomes 4464, matching the 16-bit field in the format header.
				this._m_iID = (ushort)iID;
			}

			/// <summary>
			/// Set if keep value in range
			/// </summary>
			/// <param name="bKeep">set true to keep the value of element in range</param>
			public void KeepValueInRange(bool bKeep)
			{
				this._m_bKeepValueInRange = bKeep;
			}

			/// <summary>
			/// Get belonged object id
			/// </summary>
			/// <returns>belonged object id</returns>
			public ushort BelongGroupID()
			{
				return this._m_wBelongGroupID;
			}

			/// <summary>
			/// Set belonged object id
			/// </summary>
			/// <param name="wGroupID">object id</param>
			public void BelongGroupID(ushort wGroupID)
			{
				this._m_wBelongGroupID = wGroupID;
			}

			/// <summary>
			/// Get element sync level
			/// </summary>
			/// <returns>element sync level</returns>
			public int SyncLevel()
			{
				return this._m_iSyncLevel;
			}

			/// <summary>
			/// Set element sync level
			/// </summary>
			/// <param name="iSyncLevel">element sync level</param>
			public void SyncLevel(int iSyncLevel)
			{
				// Stored as sbyte, so only levels from -128 to 127 survive the cast; the sign
				// matters to _IsModifiable, which treats positive levels differently from zero and
				// negative ones.
				this._m_iSyncLevel = (sbyte)iSyncLevel;
			}

			/// <summary>
			/// Update an element, the time stamp & the group will be updated
			/// </summary>
			/// <param name="bCheckSendChangeNow">为true则在需要立即发送时立即发送</param>
			public void Update(bool bCheckSendChangeNow)
			{
				// The timestamp advances on every change, even for an element without a sync
				// object; dirty marking and immediate sending both need a registered sync object.
				this._CountTimeStamp();

				if (this._m_pSyncObj != null)
					this._m_pSyncObj._SetDirty(this);

				// Sends at once only when the caller allows it, the element opted in through
				// SendImmediately, and a sync object exists to find the subscribers.
				if (bCheckSendChangeNow != false && this._m_bSendImmediately != false && this._m_pSyncObj != null)
					this._SendElement();
			}

			/// <summary>
			///  Get readonly flag
			/// </summary>
			/// <returns>true if the element is readonly</returns>
			public bool ReadOnly()
			{
				return this._m_bReadOnly;
			}

			/// <summary>
			/// Set element readonly
			/// </summary>
			/// <param name="bReadOnly">set it readonly</param>
			public void ReadOnly(bool bReadOnly)
			{
				this._m_bReadOnly = bReadOnly;
			}

			public void SendImmediately(bool b)
			{
				this._m_bSendImmediately = b;
			}

			public bool SendImmediately()
			{
				return this._m_bSendImmediately;
			}

			public bool sendImmediately
			{
				get
				{
					return this._m_bSendImmediately;
				}
				set
				{
					this._m_bSendImmediately = value;
				}
			}

			/// <summary>
			/// Turning first-time sync off also clears the owning object's m_bFirstTimeCompeleSync
			/// flag, so the element must be registered first; otherwise only a debug message is
			/// printed and only the local flag changes.
			/// </summary>
			public void SyncInFirstTime(bool b)
			{
				if (!b)
				{
					if (this._m_pSyncObj != null)
					{
						this._m_pSyncObj.m_bFirstTimeCompeleSync = false;
					}
					else
					{
						GUtDebug.Print("please register element before SyncInFirstTime() called");
					}
				}

				this._m_bSyncInFirstTime = b;
			}

			public bool SyncInFirstTime()
			{
				return this._m_bSyncInFirstTime;
			}

			public void UpdateFrequencyID(int i)
			{
				// Stored as a byte, so only 0 to 255 keeps its value.
				this._m_iUpdateFrequencyID = (byte)i;
			}

			public int UpdateFrequencyID()
			{
				return this._m_iUpdateFrequencyID;
			}

			public ushort TimeStamp()
			{
				return this._m_wTimeStamp;
			}

			public void TimeStamp(ushort wTimeStamp)
			{
				this._m_wTimeStamp = wTimeStamp;
			}

			public int GetBitLen()
			{
				return this._GetBitLen();
			}

			public bool IsChanged()
			{
				return this._m_bChanged;
			}

			public void ResetChanged()
			{
				this._m_bChanged = false;
			}

			/// <summary>
			/// Writes two presence bits (format, value) ahead of the optional parts, so
			/// UnSerializeEx can tell what follows. The value is written without an empty flag. On
			/// any stream error the position rewinds to the start.
			/// </summary>
			public bool SerializeEx(GUtMemoryStream pStream, bool bFormat, bool bValue)
			{
				int wBeforePos = (int)pStream.GetPosBit();

				pStream.Write(bFormat);
				pStream.Write(bValue);

				if (bFormat != false)
					this.SerializeFormat(pStream, true);

				if (bValue != false)
					this.SerializeTo(pStream, false);

				if (pStream.GetLastError(false) == 0)
					return true;

				pStream.Seek(wBeforePos, true);
				return false;
			}

			/// <summary>
			/// Reads the two presence bits in the writer's order and stops at the first failing
			/// part. Nothing is rewound, so after a failure the stream position is undefined for
			/// the caller.
			/// </summary>
			public bool UnSerializeEx(GUtMemoryStream pStream)
			{
				bool bFormat = false;
				pStream.Read(ref bFormat);

				bool bValue = false;
				pStream.Read(ref bValue);

				if (bFormat != false)
				{
					if (!this.SerializeFormat(pStream, false))
						return false;
				}
				if (bValue != false)
				{
					if (!this.SerializeFrom(pStream, false, false))
						return false;
				}

				return true;
			}

			public int GetPositionInList()
			{
				return (int)this._m_iPositionInList;
			}

			internal void _SetPositionInList(int iPos)
			{
				// Stored as a ushort; INVALID_ELEMENT_POS (65535) marks an element not placed in a
				// list.
				this._m_iPositionInList = (ushort)iPos;
			}

			internal void _SetSyncObj(GScSyncObj pSyncObj)
			{
				this._m_pSyncObj = pSyncObj;
			}

			private GScSyncObj _GetSyncObj()
			{
				return this._m_pSyncObj;
			}

			protected void _SetBitLen(int iLen)
			{
				this._m_btBitLen = (byte)iLen;
			}

			internal byte _GetBitLen()
			{
				return this._m_btBitLen;
			}

			protected bool _IsKeepValueInRange()
			{
				return this._m_bKeepValueInRange;
			}

			/// <summary>
			/// Without a sync object only the read-only flag matters. With one whose SyncRole() is
			/// 1, the element must have a sync level of zero or below, the object must be
			/// connected, and the negated level must not exceed ConnectSyncLevelUL().
			/// </summary>
			protected bool _IsModifiable()
			{
				if (this.ReadOnly()) return false;

				if (this._m_pSyncObj != null)
				{
					// 主机作为服务器
					if (this._m_pSyncObj.SyncRole() == 1)
					{
						// The constructor's default level of 99 therefore blocks every change
						// under role 1 until a level of zero or below is set.
						if (this._m_iSyncLevel > 0) return false;

						// 对于重连的玩家，在接到LTPT_ST_CONN_STATUS的消息后, 在重连没有成功之前，下载服务器的资料，不能修改任何资料
						if (!this._m_pSyncObj.IsConnected()) return false;

						// 能够修改的上限是服务器的同步级别
						if (-this._m_iSyncLevel > this._m_pSyncObj.ConnectSyncLevelUL()) return false;
					}
				}

				return true;
			}

			/// <summary>
			/// Counts through 0..65530 and then wraps: 65530 becomes 65531 and is reset to 0.
			/// Starting from the default 65535, the ushort increment wraps to 0, so the first
			/// change yields timestamp 0.
			/// </summary>
			private void _CountTimeStamp()
			{
				this._m_wTimeStamp++;
				if (this._m_wTimeStamp > 65530) this._m_wTimeStamp = 0;
			}

			/// <summary>
			/// Consumes the one-bit empty flag written by a SerializeTo call made with bEmptyFlag
			/// true; a true result means no value bits follow.
			/// </summary>
			protected bool _ReadIsEmpty(GUtMemoryStream pStream)
			{
				bool bIsEmpty = false;
				pStream.Read(ref bIsEmpty);
				return bIsEmpty;
			}

			/// <summary>
			/// Builds one update message for this element and offers it to every subscriber of the
			/// owning object's sync type. Each stub receives it only if the owning object's
			/// download or upload check passes for this element's level, and each stub that
			/// receives it also gets this element's timestamp recorded.
			/// </summary>
			private void _SendElement()
			{
				GScSyncSystem pSyncSystem = this._m_pSyncObj.GetSyncSystem();
				if (pSyncSystem == null) return;

				GScMsgUpdateOneSyncElement theMsg = new GScMsgUpdateOneSyncElement();
				theMsg.ObjTypeID(this._m_pSyncObj.SyncTypeID());
				theMsg.SendElement(this);

				System.Collections.Generic.Dictionary<GScSyncStub, GScSyncStub> subs = pSyncSystem.GetSubscribers(this._m_pSyncObj.SyncTypeID());
				if (subs == null) return;
				// The subscriber keys are copied to an array first, so the loop does not enumerate
				// the dictionary itself while messages are sent.
				GScSyncStub[] pSubs = new GScSyncStub[subs.Count];
				subs.Keys.CopyTo(pSubs, 0);
				foreach(GScSyncStub pSyncStub in pSubs)
				{
					// 如果当前同步桩与连接的同步桩类型不同则为下载
					bool bDownload = (this._m_pSyncObj.ConnectSyncStubTypeID() != pSyncStub.StubTypeID());
					bool bCanSync = true;
					if (bDownload)
						bCanSync = this._m_pSyncObj.CheckElementDownloadable(this._m_pSyncObj.ConnectSyncLevelDL(), this.SyncLevel(), pSyncStub.StubTypeID(), this);
					else
						bCanSync = this._m_pSyncObj.CheckElementUploadable(this._m_pSyncObj.ConnectSyncLevelUL(), this.SyncLevel(), pSyncStub.StubTypeID(), this);

					if (bCanSync)
					{
						pSyncStub.SendMsg(theMsg);
						// The stub's record of this element's timestamp is updated only after the
						// message is sent.
						pSyncStub.UpdateObjectElementTimeStamp(this._m_pSyncObj.SyncTypeID(), this);
					}
				}
			}

			/// <summary>
			/// Returns the CLSTP_ tag that WriteToStream writes and ReadFromStream passes to
			/// GScSyncObj._NewElement; SyncFrom implementations compare it before casting.
			/// </summary>
			public abstract int ClassType();

			public abstract void ToValue(ValueType theValue);

			/// <summary>
			/// With bEmptyFlag true, one flag bit is written first and a zero value writes nothing
			/// more; the matching SerializeFrom call must pass the same flag.
			/// </summary>
			public abstract bool SerializeTo(GUtMemoryStream pStream, bool bEmptyFlag);

			/// <summary>
			/// bIgnore reads the bits but keeps the current value, which keeps the stream aligned
			/// when the value is not wanted.
			/// </summary>
			public abstract bool SerializeFrom(GUtMemoryStream pStream, bool bIgnore, bool bEmptyFlag);

			public abstract bool SyncFrom(GScElement pElement);

			/// <summary>
			/// bWrite selects direction; subclass versions wrap the base header and append their
			/// own range data.
			/// </summary>
			public abstract bool SerializeFormat(GUtMemoryStream pStream, bool bWrite);

			/// <summary>
			/// Kind tags shared by ValueType and ClassType(); CLSTP_COUNT equals the number of
			/// kinds listed above it.
			/// </summary>
			public const int CLSTP_ELEMENT = 0;
			public const int CLSTP_INTEGER = 1;
			public const int CLSTP_FLOAT = 2;
			public const int CLSTP_STRING = 3;
			public const int CLSTP_STRINGW = 4;
			public const int CLSTP_LONGLONG = 5;
			public const int CLSTP_BOOL = 6;
			public const int CLSTP_COUNT = 7;

			/// <summary>
			/// The largest ushort value, used as the unset marker for list position, group id and
			/// the initial timestamp.
			/// </summary>
			public const int INVALID_ELEMENT_POS = 65535;

			private GScSyncObj _m_pSyncObj;

			private ushort _m_iID;
			private ushort _m_wBelongGroupID;
			private ushort _m_wTimeStamp;
			private ushort _m_iPositionInList;
			private sbyte _m_iSyncLevel;
			private byte _m_btBitLen;							// 32 bit by default
			
			private byte _m_iUpdateFrequencyID;					/// 客户发送位置的频率级别

			private bool _m_bReadOnly;
			private bool _m_bKeepValueInRange;
			/// <summary>
			/// Protected so subclass setters can raise it; only ResetChanged clears it, and Update
			/// does not touch it.
			/// </summary>
			protected bool _m_bChanged;

			private bool _m_bSendImmediately;					// 当元素发生改变后，立即发送，用于可以被客户端/服务器端改变的元素与RPC结合使用(元素描述物体的ID)
			private bool _m_bSyncInFirstTime;					// 第一次更新是否同步连接同步流
		}

		// ####################################################################
		public class GScFloat : GScElement
		{
			/// <summary>
			/// The default range is roughly the full float range, which with zero error keeps the
			/// raw 32-bit encoding.
			/// </summary>
			private const float MAX_VALUE =  3.4e+38f;
			private const float MIN_VALUE = -3.4e+38f;

			public GScFloat()
			{
				this._m_fVal = 0;
				this._m_fMin = MIN_VALUE;
				this._m_fMax = MAX_VALUE;
				this.m_fErr = 0;								// 没有精度限制
				this._SetBitLen(32);
			}

			public GScFloat(float fVal)
			{
				this._m_fVal = fVal;
				this._m_fMin = MIN_VALUE;
				this._m_fMax = MAX_VALUE;
				this.m_fErr = 0;								// 没有精度限制
				this._SetBitLen(32);
			}

			/// <summary>
			/// SetRange with true copies the range, clamps the value and turns on keep-in-range;
			/// SetErrorAllow then copies the precision. The final _SetBitLen(32) replaces the
			/// computed length, so the copy always serializes as a raw 32-bit float.
			/// </summary>
			public GScFloat(GScFloat rhs, bool bCopyRangeAndError)
			{
				this._m_fVal = rhs._m_fVal;
				this._m_fMin = MIN_VALUE;
				this._m_fMax = MAX_VALUE;
				this.m_fErr = 1.0f;
				this._SetBitLen(32);

				this.SetRange(rhs._m_fMin, rhs._m_fMax, true);
				this.SetErrorAllow(rhs.GetErrorAllow());
				this._SetBitLen(32);
			}

			~GScFloat()
			{
			}

			public override int ClassType()
			{
				return CLSTP_FLOAT;
			}

			/// <summary>
			/// Value of element
			/// </summary>
			public float value
			{
				get
				{
					return this.Value();
				}
				set
				{
					this.Assign(value);
				}
			}

			/// <summary>
			/// Assign new value to element
			/// </summary>
			/// <param name="fVal">new value</param>
			public void Assign(float fVal)
			{
				this._SetValue(fVal);
			}

			/// <summary>
			/// Assign the instance of element
			/// </summary>
			/// <param name="rhs">instance to assign</param>
			public void Assign(GScFloat rhs)
			{
				this._SetValue(rhs._m_fVal);
			}

			/// <summary>
			/// Set new range of element
			/// </summary>
			/// <param name="fMin">minimum value</param>
			/// <param name="fMax">maximum value</param>
			/// <param name="bAdjustCurValue">whether to adjust current value to fit the new range </param>
			public void SetRange(float fMin, float fMax, bool bAdjustCurValue)
			{
				// A reversed range only prints a warning; the bounds are still stored as given.
				if (fMin > fMax) GUtDebug.Print("GScFloat::SetRange() error !", "iMin > iMax !");

				// update range
				this._m_fMin = fMin;
				this._m_fMax = fMax;

				// adjust current value
				if (bAdjustCurValue)
				{
					// Clamping goes through Assign, so it obeys _IsModifiable and, when the value
					// changes, triggers Update like any other change.
					if (this._m_fVal > fMax) this.Assign(fMax);
					else if (this._m_fVal < fMin) this.Assign(fMin);
		
					// Adjusting the range also turns on permanent clamping for later assignments,
					// not just for this call.
					this.KeepValueInRange(true);
				}
				else
				{
					// check new range with current value
					if (this._m_fVal > fMax || this._m_fVal < fMin)
					{
						GUtDebug.Print(string.Format("GScFloat::SetRange() error !"), string.Format("_m_fVal out of range! (fMin:{0}, fMax:{1})", fMin, fMax));
					}
				}

				// calculate min bit length
				this._CalculateBitLen();	
			}

			/// <summary>
			/// Get element's minimum value
			/// </summary>
			/// <returns></returns>
			public float MinValue()
			{
				return this._m_fMin;
			}

			/// <summary>
			/// Get element's maximum value
			/// </summary>
			/// <returns></returns>
			public float MaxValue()
			{
				return this._m_fMax;
			}

			/// <summary>
			/// Get element's current value
			/// </summary>
			/// <returns>current value</returns>
			public float Value()
			{
				return this._m_fVal;
			}

			/// <summary>
			/// Set element's precision
			/// </summary>
			/// <param name="fErr">new precision</param>
			public void SetErrorAllow(float fErr)
			{
				this.m_fErr = fErr;
				this._CalculateBitLen();
			}

			/// <summary>
			/// Get element's precision
			/// </summary>
			/// <returns>element precision</returns>
			public float GetErrorAllow()
			{
				return this.m_fErr;
			}

			public override void ToValue(ValueType theValue)
			{
				theValue.Assign(this.Value());
			}

			// serialize
			// if bEmptyFlag is true, we need test address empty flag. if the address is empty, the data needn't serialize
			public override bool SerializeTo(GUtMemoryStream pStream, bool bEmptyFlag)
			{
				// write address empty flag bit
				if (bEmptyFlag != false)
				{
					// calculate address empty flag
					bool bIsEmpty = (this._m_fVal == 0.0f);
					// write empty flag
					pStream.Write(bIsEmpty);
					// if empty value, needn't write date
					if (bIsEmpty != false) return true;
				}

				// serialize uncompact value
				if (this._GetBitLen() == 32)
					return pStream.Write(this._m_fVal, this._GetBitLen());

				// serialize compact type value
				uint iTransValue = (uint)((this._m_fVal - this._m_fMin) / this.GetErrorAllow());
				// Compact encoding stores the number of error steps above the minimum, truncated
				// toward zero. Example: min 0, error 0.5, value 37.3 gives 74.6, written as 74 and
				// decoded as 37.0, so up to one error step is lost.
				bool bResult = false;
				if (iTransValue >= 0)
					bResult = pStream.Write(iTransValue, this._GetBitLen());

				// Logs the value, range and error when the compact write fails, which helps find
				// values the chosen bit length cannot hold.
				if (!bResult) GUtDebug.Print("GScFloat.SerializeTo", string.Format("fail value {0}, min {1}, max {2}, error {3}", this._m_fVal, this._m_fMin, this._m_fMax, this.m_fErr));

				// return
				return bResult;
			}

			/// <summary>
			/// Decoding uses this element's own bit length, minimum and error, so they must match
			/// the sender's format or the value comes out wrong.
			/// </summary>
			public override bool SerializeFrom(GUtMemoryStream pStream, bool bIgnore, bool bEmptyFlag)
			{
				// An empty flag sets zero through __SetValue, which skips the modifiability check
				// and may send immediately.
				if (bEmptyFlag && this._ReadIsEmpty(pStream))
				{
					this.__SetValue(0.0f, true);
					return true;
				}

				bool bResult = false;

				// read uncompact data format from steam
				if (this._GetBitLen() == 32)
				{
					float fVal = 0.0f;
					bResult = pStream.Read(ref fVal, this._GetBitLen());
					// Received values skip _IsModifiable and go straight to __SetValue, so
					// read-only and sync-level limits do not block incoming data.
					if (bResult && !bIgnore) this.__SetValue(fVal, true);
				}
				else
				{
					// read compact data format from steam
					uint iTransValue = 0;
					bResult = pStream.Read(ref iTransValue, this._GetBitLen());
					// Inverse of the compact write: minimum plus steps times error, e.g. 0 + 74 ×
					// 0.5 = 37.0.
					if (bResult && !bIgnore) this.__SetValue(this._m_fMin + iTransValue * this.GetErrorAllow(), true); 
				}

				return bResult;
			}

			/// <summary>
			/// Copies only from an element of the same class type, through Assign, so the
			/// modifiability rules apply. A different type is ignored but still returns true; only
			/// null returns false.
			/// </summary>
			public override bool SyncFrom(GScElement pElement)
			{
				if (pElement == null) return false;

				if (this.ClassType() == pElement.ClassType())
				{
					GScFloat pSrcElement = (GScFloat)pElement;
					this.Assign(pSrcElement);
				}

				return true;
			}

			public override bool SerializeFormat(GUtMemoryStream pStream, bool bWrite)
			{
				if (bWrite) return this.SerializeFormatTo(pStream);
				return this.SerializeFormatFrom(pStream);
			}

			/// <summary>
			/// Appends min, max and error as 32-bit floats after the base header and rewinds to the
			/// start on a stream error.
			/// </summary>
			private bool SerializeFormatTo(GUtMemoryStream pStream)
			{
				int wBeforePos = (int)pStream.GetPosBit();
				if (!this._SerializeFormatTo(pStream))
					return false;
				
				pStream.Write(this._m_fMin, 32);
				pStream.Write(this._m_fMax, 32);
				pStream.Write(this.m_fErr, 32);
				if (pStream.GetLastError(false) == 0) return true;

				pStream.Seek(wBeforePos, true);
				return false;
			}

			/// <summary>
			/// Reads min, max and error in the order they were written; the bit length was already
			/// set by the base header.
			/// </summary>
			private bool SerializeFormatFrom(GUtMemoryStream pStream)
			{
				if (!this._SerializeFormatFrom(pStream))
					return false;

				if (!pStream.Read(ref this._m_fMin, 32))
					return false;

				if (!pStream.Read(ref this._m_fMax, 32))
					return false;

				if (!pStream.Read(ref this.m_fErr, 32))
					return false;

				return true;
			}

			// calculate data bit length
			private void _CalculateBitLen()
			{
				// Chooses the fewest bits that can index every error step between min and max,
				// falling back to 32 when the error is zero or the step count is too large for a
				// compact integer.
				if (this.GetErrorAllow() == 0.0f)
				{
					// no precision, use exact type
					this._SetBitLen(32);
					return;
				}

				int iMapCount;
				if (this.GetErrorAllow() > 1.0f)
				{
					// Error above 1: the step count is the range divided by the error, e.g. range
					// 0..1000 with error 4 gives 250 steps.
					float fCount = ((this._m_fMax - this._m_fMin) / this.GetErrorAllow());
					if (fCount > 0x7fffffff)
					{
						this._SetBitLen(32);
						return;
					}

				   iMapCount = (int)fCount;
				}
				else if (this.GetErrorAllow() < 1.0f)
				{
					float fDelta = this._m_fMax - this._m_fMin;
					// Error below 1: a range wider than 2^25 error steps falls back to 32 bits.
					// For example, range 0..10 with error 0.01 is 10 against about 335544, so it
					// maps to 1000 steps.
					if (fDelta  > (1 << 25) * this.GetErrorAllow())
					{
						this._SetBitLen(32);
						return;
					}

					iMapCount = (int)(fDelta / this.GetErrorAllow());
				}
				else
				{
					// An error of exactly 1 uses the range width itself as the step count.
					float fCount = this._m_fMax - this._m_fMin;
					if (fCount > 0x7fffffff)
					{
						this._SetBitLen(32);
						return;
					}

					iMapCount = (int)fCount;
				}

				// The bit length is whatever GUtStream.CountBitLen returns for the step count.
				int iBitLen = (int)GUtStream.CountBitLen((uint)iMapCount);
				this._SetBitLen(iBitLen);
			}

			internal void _SetValue(float fVal)
			{
				// Local changes pass the read-only and sync-level checks; network reads call
				// __SetValue directly to bypass them.
				if (!this._IsModifiable()) return;
				this.__SetValue(fVal, true);
			}

			internal void __SetValue(float fVal, bool bCheckSendChangeNow)
			{
				// Change detection compares the incoming value before clamping. With max 10 and a
				// current value of 10, assigning 12 still sets the changed flag and advances the
				// timestamp, although the stored value stays 10.
				if (this._m_fVal != fVal)
				{
					this._m_bChanged = true;
					this._m_fVal = fVal;

					// With keep-in-range on, the value is clamped; otherwise an out-of-range value
					// is kept and only logged.
					if (this._IsKeepValueInRange())
					{
						if (this._m_fVal > this._m_fMax) this._m_fVal = this._m_fMax;
						else if (this._m_fVal < this._m_fMin) this._m_fVal = this._m_fMin;
					}
					else
					{
						// out of range
						this._IsInRange(true);
					}

					this.Update(bCheckSendChangeNow);
				}
			}

			/// <summary>
			/// Only reports; it never alters the value.
			/// </summary>
			private bool _IsInRange(bool bShowMsg)
			{
				if (this._m_fVal > this._m_fMax || this._m_fVal < this._m_fMin)
				{
					if (bShowMsg) GUtDebug.Print("GScFloat::__SetValue() error !", string.Format("_m_fVal out of range! (fMin:{0}, fMax:{1}, elementID:{2})", this._m_fMin, this._m_fMax, this.ElementID()));
					return false; 
				}

				return true; 
			}

			/// <summary>
			/// Each operator returns a new unregistered copy with the same range and clamping on,
			/// and leaves lhs unchanged. For example, range 0..10 with value 8 plus 5 yields 10.
			/// </summary>
			public static GScFloat operator +(GScFloat lhs, float fVal)
			{
				GScFloat rhs = new GScFloat(lhs, true);
				rhs.Assign(rhs._m_fVal + fVal);
				return rhs;
			}

			public static GScFloat operator -(GScFloat lhs, float fVal)
			{
				GScFloat rhs = new GScFloat(lhs, true);
				rhs.Assign(rhs._m_fVal - fVal);
				return rhs;
			}

			public static GScFloat operator *(GScFloat lhs, float fVal)
			{
				GScFloat rhs = new GScFloat(lhs, true);
				rhs.Assign(rhs._m_fVal * fVal);
				return rhs;
			}

			public static GScFloat operator /(GScFloat lhs, float fVal)
			{
				GScFloat rhs = new GScFloat(lhs, true);
				rhs.Assign(rhs._m_fVal / fVal);
				return rhs;
			}

			private float _m_fVal;
			private float _m_fMin;
			private float _m_fMax;
			/// <summary>
			/// Zero means no compression, so values are always written as raw 32-bit floats.
			/// </summary>
			private float m_fErr;			// 精度 精度为0时表示没有压缩只使用32位浮点类型
		}

		// ####################################################################
		public class GScInteger : GScElement
		{
			public const int MAX_VALUE = 0x7FFFFFFF;
			public const int MIN_VALUE = unchecked((int)0x80000000);

			public const int MAX_U20BIT_VALUE = (1 << 20) - 1;
			public const int MAX_U24BIT_VALUE = (1 << 24) - 1;
			public const int MAX_U25BIT_VALUE = (1 << 25) - 1;
			public const int MAX_U16BIT_VALUE = (1 << 16) - 1;
			public const int MAX_U8BIT_VALUE  = (1 <<  8) - 1;

			public GScInteger()
			{
				this._m_iVal = 0;
				this._m_iMin = GScInteger.MIN_VALUE;
				this._m_iMax = GScInteger.MAX_VALUE;
				this._SetBitLen(32);
			}

			public GScInteger(int iVal)
			{
				this._m_iVal = iVal;
				this._m_iMin = GScInteger.MIN_VALUE;
				this._m_iMax = GScInteger.MAX_VALUE;
				this._SetBitLen(32);
			}

			/// <summary>
			/// When bCopyRange is true, SetRange copies the bounds, clamps the value and enables
			/// keep-in-range. In both cases the final _SetBitLen(32) makes the copy serialize all
			/// 32 bits.
			/// </summary>
			public GScInteger(GScInteger rhs, bool bCopyRange)
			{
				this._m_iVal = rhs._m_iVal;
				this._m_iMin = GScInteger.MIN_VALUE;
				this._m_iMax = GScInteger.MAX_VALUE;

				if (bCopyRange)
					this.SetRange(rhs.MinValue(), rhs.MaxValue(), true);

				this._SetBitLen(32);
			}

			~GScInteger()
			{
			}

			public override int ClassType()
			{
				return CLSTP_INTEGER;
			}

			/// <summary>
			/// Value of element
			/// </summary>
			public int value
			{
				get
				{
					return this.Value();
				}
				set
				{
					this.Assign(value);
				}
			}

			/// <summary>
			/// Get integer value
			/// </summary>
			/// <returns></returns>
			public int Value()
			{
				return this._m_iVal;
			}

			/// <summary>
			/// Assign new value to element
			/// </summary>
			/// <param name="i">new value</param>
			public void Assign(int i)
			{
				this._SetValue(i);
			}

			/// <summary>
			/// Set new range of element
			/// </summary>
			/// <param name="iMin">minimum value</param>
			/// <param name="iMax">maximum value</param>
			/// <param name="bAdjustCurValue">whether to adjust current value to fit the new range </param>
			public void SetRange(int iMin, int iMax, bool bAdjustCurValue)
			{
				// A reversed range only warns; the bounds are stored as given and the bit length
				// is computed from their wrapped difference.
				if (iMin > iMax) GUtDebug.Print("GScInteger::SetRange() error !", "iMin > iMax !");

				// update range
				this._m_iMin = iMin;
				this._m_iMax = iMax;

				// adjust current value
				if (bAdjustCurValue)
				{
					if(this._m_iVal > iMax)
						this.Assign(iMax);
					else if(this._m_iVal < iMin)
						this.Assign(iMin);			
					// After the range is adjusted, later assignments are clamped rather than just
					// logged.
					this.KeepValueInRange(true);
				}
				else
				{
					// check new range with current value
					if(this._m_iVal > iMax || this._m_iVal < iMin)
					{
						GUtDebug.Print(string.Format("GScInteger::SetRange() error !"), string.Format("_m_iVal out of range! (iMin:{0}, iMax:{1})", iMin, iMax));
					}
				}

				// calculate min bit length
				this._CalculateBitLen();				
			}

			/// <summary>
			/// Get element's minimum value
			/// </summary>
			/// <returns></returns>
			public int MinValue()
			{
				return this._m_iMin;
			}

			/// <summary>
			/// Get element's maximum value
			/// </summary>
			/// <returns></returns>
			public int MaxValue()
			{
				return this._m_iMax;
			}

			public override void ToValue(ValueType theValue)
			{
				theValue.Assign(this.Value());
			}

			public override bool SerializeTo(GUtMemoryStream pStream, bool bEmptyFlag)
			{
				// write address empty flag bit
				if (bEmptyFlag != false)
				{
					// calculate address empty flag
					bool bIsEmpty = (this._m_iVal == 0);
					// write empty flag
					pStream.Write(bIsEmpty);
					// if empty value, needn't write date
					if (bIsEmpty != false) return true;
				}

				// All 32 bits are written as the value's two's-complement pattern; shorter lengths
				// write the offset from the minimum instead.
				byte iLen = this._GetBitLen();
				if (iLen == 32)
				{
					return pStream.WriteUInteger((uint)this._m_iVal, iLen);
				}
				else
				{
					// Unchecked subtraction keeps the offset correct across the sign boundary: min
					// -100 and value -37 give offset 63.
					uint iTransValue = unchecked((uint)(this._m_iVal - this._m_iMin));
					return pStream.WriteUInteger((uint)iTransValue, iLen);
				}
			}

			/// <summary>
			/// With bEmptyFlag, a set flag yields zero without reading value bits. bIgnore consumes
			/// the bits and leaves the value unchanged.
			/// </summary>
			public override bool SerializeFrom(GUtMemoryStream pStream, bool bIgnore, bool bEmptyFlag)
			{
				if (bEmptyFlag && this._ReadIsEmpty(pStream))
				{
					this.__SetValue(0, true);
					return true;
				}

				bool bResult;
				if (this._GetBitLen() == 32)
				{
					uint iTransValue = 0;
					bResult = pStream.ReadUInteger(ref iTransValue, this._GetBitLen());
					if (bResult && !bIgnore) this.__SetValue((int)iTransValue, true);
				}
				else
				{
				   uint iTransValue = 0;
				   bResult = pStream.ReadUInteger(ref iTransValue, this._GetBitLen());
				   // Adds the offset back with unsigned wrap-around: (uint)(-100) + 63 wraps to
				   // the pattern of -37.
				   if (bResult && !bIgnore) this.__SetValue((int)((uint)this._m_iMin + iTransValue), true); 
				}

				return bResult;
			}

			/// <summary>
			/// Same-type sources are copied through Assign and are subject to _IsModifiable.
			/// Mismatched types are skipped but still return true; only null returns false.
			/// </summary>
			public override bool SyncFrom(GScElement pElement)
			{
				if (pElement == null) return false;
				if (this.ClassType() == pElement.ClassType())
				{
					GScInteger pSrcElement = (GScInteger)pElement;
					this.Assign(pSrcElement.Value());
				}

				return true;
			}

			public override bool SerializeFormat(GUtMemoryStream pStream, bool bWrite)
			{
				if (bWrite) return this.SerializeFormatTo(pStream);
				return this.SerializeFormatFrom(pStream);
			}

			private bool SerializeFormatTo(GUtMemoryStream pStream)
			{
				int wBeforePos = (int)pStream.GetPosBit();
				if (!this._SerializeFormatTo(pStream))
					return false;
						
				// Bounds are written as raw 32-bit patterns, so negative minimums round-trip
				// through the unsigned reads below.
				pStream.Write(unchecked((uint)this._m_iMin), 32);
				pStream.Write(unchecked((uint)this._m_iMax), 32);
				if (pStream.GetLastError(false) == 0) return true;

				pStream.Seek(wBeforePos, true);
				return false;
			}

			private bool SerializeFormatFrom(GUtMemoryStream pStream)
			{
				if (!this._SerializeFormatFrom(pStream))
					return false;

				uint tempValue = 0;
				if (!pStream.Read(ref tempValue, 32))
					return false;
				// Casting the unsigned pattern back to int restores negative bounds, for example
				// 0xFFFFFF9C back to -100.
				this._m_iMin = (int)tempValue;

				if (!pStream.Read(ref tempValue, 32))
					return false;
				this._m_iMax = (int)tempValue;

				return true;
			}

			private void _CalculateBitLen()
			{
				// The range width is computed unchecked as unsigned, so the full default range
				// gives 0xFFFFFFFF instead of overflowing; a width of 200 gives the bit count
				// CountBitLen returns for 200.
				uint iMapCount = unchecked((uint)(this._m_iMax - this._m_iMin));
				int iBitLen = (int)GUtStream.CountBitLen(iMapCount);
				this._SetBitLen(iBitLen);
			}

			internal void _SetValue(int iVal)
			{
				if (!this._IsModifiable()) return;
				this.__SetValue(iVal, true);
			}

			/// <summary>
			/// As in the float version, the comparison happens before clamping, so assigning past a
			/// bound that the value already sits on still flags a change and calls Update.
			/// </summary>
			internal void __SetValue(int iVal, bool bCheckSendChangeNow)
			{
				if (this._m_iVal != iVal)
				{
					this._m_bChanged = true;
					this._m_iVal = iVal;

					if (this._IsKeepValueInRange())
					{
						if (this._m_iVal > this._m_iMax) this._m_iVal = this._m_iMax;
						else if (this._m_iVal < this._m_iMin) this._m_iVal = this._m_iMin;
					}
					else
					{
						// out of range
						this._IsInRange(true);
					}

					this.Update(bCheckSendChangeNow);
				}
			}

			private bool _IsInRange(bool bShowMsg)
			{
				if (this._m_iVal > this._m_iMax || this._m_iVal < this._m_iMin)
				{
					if (bShowMsg) GUtDebug.Print("GScInteger::__SetValue() error !", string.Format("iVal out of range! (iMin:{0}, iMax:{1}, elementID:{2})", this._m_iMin, this._m_iMax, this.ElementID()));
					return false;
				}

				return true;
			}

			#region 四则运算操作符
			/// <summary>
			/// Sum two integer element
			/// 两个元素值相加
			/// </summary>
			/// <param name="lhs">left hand side</param>
			/// <param name="iVal">right hand side</param>
			/// <returns>the result of two value</returns>
			public static GScInteger operator +(GScInteger lhs, int iVal)
			{
				// Returns a new unregistered element with the copied range and clamping enabled;
				// lhs is not modified. The int arithmetic itself follows normal C# overflow rules
				// before any clamping happens.
				GScInteger rhs = new GScInteger(lhs, true);
				rhs.Assign(rhs.Value() + iVal);
				return rhs;
			}

			/// <summary>
			/// substraction two integer element
			/// 两个元素值相减
			/// </summary>
			/// <param name="lhs">left hand side</param>
			/// <param name="iVal">right hand side</param>
			/// <returns>the result of two value</returns>
			public static GScInteger operator -(GScInteger lhs, int iVal)
			{
				GScInteger rhs = new GScInteger(lhs, true);
				rhs.Assign(rhs.Value() - iVal);
				return rhs;
			}

			/// <summary>
			/// Multiply two integer element
			/// 两个元素值相乘
			/// </summary>
			/// <param name="lhs">left hand side</param>
			/// <param name="iVal">right hand side</param>
			/// <returns>the result of two value</returns>
			public static GScInteger operator *(GScInteger lhs, int iVal)
			{
				GScInteger rhs = new GScInteger(lhs, true);
				rhs.Assign(rhs.Value() * iVal);
				return rhs;
			}

			/// <summary>
			/// Divide two integer element
			/// 两个元素相除
			/// </summary>
			/// <param name="lhs">left hand side</param>
			/// <param name="iVal">right hand side</param>
			/// <returns>the result of two value</returns>
			public static GScInteger operator /(GScInteger lhs, int iVal)
			{
				GScInteger rhs = new GScInteger(lhs, true);
				// Integer division truncates toward zero, and an iVal of zero throws
				// DivideByZeroException before Assign runs.
				rhs.Assign(rhs.Value() / iVal);
				return rhs;
			}  
			#endregion    

			private int _m_iVal;
			private int _m_iMin;
			private int _m_iMax;
		}
	};
};
